/*
 * Per-tick player input for Fusion with an explicit layout: the movement vector fills bytes 0 to
 * 7, then twelve flags each take their own 4-byte slot from offset 8 to 52, ending at the declared
 * 56-byte size.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Fusion;

[StructLayout(LayoutKind.Explicit, Size = 56)]
[NetworkInputWeaved(14)]
public struct NetworkInputData : INetworkInput
{
    [FieldOffset(0)] public Vector2 moveDirection;
    [FieldOffset(8)] public bool leftPunch;
    [FieldOffset(12)] public bool rightPunch;
    [FieldOffset(16)] public bool jump;
    [FieldOffset(20)] public bool isRightPicking;
    [FieldOffset(24)] public bool isLeftPicking;
    [FieldOffset(28)] public bool isDroppingRightWeapon;
    [FieldOffset(32)] public bool isDroppingLeftWeapon;
    [FieldOffset(36)] public bool rightUse;
    [FieldOffset(40)] public bool leftUse;
    [FieldOffset(44)] public bool rightParty;
    [FieldOffset(48)] public bool leftParty;
    [FieldOffset(52)] public bool isRunning;
}
