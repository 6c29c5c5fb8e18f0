/*
 * Networked weapon with a type; peers without state authority make its rigidbody kinematic.
 */
using UnityEngine;
using Fusion;

public class Weapon : NetworkBehaviour
{
    public WeaponType weaponType;
    public override void Spawned()
    {
        if(Object.HasStateAuthority is false)
        {
            this.GetComponent<Rigidbody>().isKinematic = true;
        }
    }
}
