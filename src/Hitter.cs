/*
 * Empty abstract base that groups hitting weapons under Weapon.
 */
using Fusion;
using UnityEngine;

public abstract class Hitter : Weapon
{
}
