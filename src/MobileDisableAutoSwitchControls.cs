/*
 * Declares an empty component, so adding it to an object changes nothing.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;

public class MobileDisableAutoSwitchControls : MonoBehaviour
{
}
