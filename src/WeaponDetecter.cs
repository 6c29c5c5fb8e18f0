/*
 * Attaches a weapon-tagged object to this object's rigidbody with a FixedJoint when a trigger
 * touches it while picking is on. Detaching destroys that joint and frees the slot.
 */
using UnityEngine;

public class WeaponDetecter : MonoBehaviour
{
    public bool isPickingWeapon;
    public GameObject contactedWeapon;
    
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Weapon"))
        {
            // Only one weapon is held at a time.
            if(contactedWeapon == null && isPickingWeapon)
            {
                contactedWeapon = other.gameObject;
                AttachWeapon(contactedWeapon);
            }
        }
    }

    public void AttachWeapon(GameObject obj)
    {
        var joint = obj.AddComponent<FixedJoint>();
        joint.connectedBody = this.gameObject.GetComponent<Rigidbody>();
    }
    public void DettachWeapon(GameObject obj)
    {
        var joint = obj.GetComponent<FixedJoint>();
        if(joint != null)
        {
            Destroy(joint);
            contactedWeapon = null;
        }
    }
}
