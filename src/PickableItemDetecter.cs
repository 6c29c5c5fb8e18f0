/*
 * Tracks what one hand is touching and attaches it to that hand or releases it. Collisions with
 * objects tagged "Pickable" fill contactedObject, and trigger overlaps with objects tagged
 * "Weapon" fill contactedWeapon, while matching per-hand flags are mirrored onto
 * playerAvatarScript. A hand records a new contact only when both contact fields are empty, so it
 * tracks at most one thing at a time. The attach and detach RPCs are sent by the input-authority
 * peer and run on every peer, so each peer builds or removes its own FixedJoint and updates the
 * same flags. Only the controlling peer switches its input bindings.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.XR;
using ThrowBuild;
using static UnityEngine.EventSystems.EventTrigger;
using TMPro;
using MoreMountains.Feedbacks;
using System.Linq;
using Fusion;
using static Cinemachine.DocumentationSortingAttribute;
using Unity.VisualScripting;
using MoreMountains.Tools;

public class PickableItemDetecter : NetworkBehaviour
{
    public GameObject contactedObject;
    Rigidbody contactedObjectRb;

    public GameObject contactedWeapon;
    public NetworkObject pickedItem;

    /// <summary>
    /// Rigidbody that weapons are joined to by RPC_AttachItem, whereas RPC_AttachObject joins to
    /// this object's own Rigidbody.
    /// </summary>
    public Rigidbody weaponAttachRb;
    Collider _collider;
    /// <summary>
    /// Joint added to the held object; RPC_AttachObject does nothing while it is set.
    /// </summary>
    FixedJoint _fixedJoint;

    public Transform handWeaponAttachPoint;

    public InputValueManager inputValueManager;
    public PlayerAvatarScript playerAvatarScript;

    IParty party;
    /// <summary>
    /// Parent that released weapons are moved back under, found by name at spawn, so the scene
    /// needs an object named "GrabbableObjects".
    /// </summary>
    GameObject _grabbableObjects;

    public bool isRightHand;
    /// <summary>
    /// Reference to the other hand, read so that both hands cannot claim the same weapon.
    /// </summary>
    public PickableItemDetecter leftHandPickableItemDetecter;
    public PickableItemDetecter rightHandPickableItemDetecter;

    public override void Spawned()
    {
        _collider = GetComponent<Collider>();
        _grabbableObjects = GameObject.Find("GrabbableObjects");
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Both contact fields must be empty, so a hand that already tracks a weapon ignores
        // pickable objects.
        if (collision.gameObject.tag.Equals("Pickable") && contactedObject == null && contactedWeapon == null) 
        {
            contactedObject = collision.gameObject;
            if (isRightHand)
            {
                playerAvatarScript.isContactingRightObject = true;
            }
            else if (!isRightHand)
            {
                playerAvatarScript.isContactingLeftObject = true;
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // The contact flag is cleared in every case, but the reference is kept while the object is
        // attached so the held object is still known.
        if (contactedObject != null && collision.gameObject == contactedObject)        {
            if (isRightHand)
            {
                playerAvatarScript.isContactingRightObject = false;
                if (!playerAvatarScript.rightObjectAttached)
                {
                    contactedObject = null;
                }
            }
            else if (!isRightHand)
            {
                playerAvatarScript.isContactingLeftObject = false;
                if (!playerAvatarScript.leftObjectAttached)
                {
                    contactedObject = null;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)  //Enter itemAttachZone
    {
        if (other.gameObject.tag.Equals("Weapon") && contactedWeapon == null && contactedObject == null)
        {
            if (isRightHand)
            {
                // Skips a weapon the left hand already tracks and any weapon that already carries
                // a FixedJoint, such as one joined by either attach RPC.
                if (other.gameObject != leftHandPickableItemDetecter.contactedWeapon && other.gameObject.GetComponent<FixedJoint>() == null)
                {
                    contactedWeapon = other.gameObject;
                    Debug.Log("contactedWeapon################");
                    playerAvatarScript.isContactingRightItem = true;
                }
            }
            else if(!isRightHand)
            {
                if (other.gameObject != rightHandPickableItemDetecter.contactedWeapon && other.gameObject.GetComponent<FixedJoint>() == null)
                {
                    contactedWeapon = other.gameObject;
                    Debug.Log("contactedWeapon################");
                    playerAvatarScript.isContactingLeftItem = true;

                }
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (contactedWeapon != null && other.gameObject == contactedWeapon)
        {
            if (isRightHand)
            {
                // While an item is attached, leaving the trigger keeps both the reference and the
                // flag; RPC_DetachItem clears them instead.
                if (!playerAvatarScript.rightItemAttached)
                {
                    contactedWeapon = null;
                    playerAvatarScript.isContactingRightItem = false;
                }
            }
            else if (!isRightHand)
            {
                if (!playerAvatarScript.leftItemAttached)
                {
                    contactedWeapon = null;
                    playerAvatarScript.isContactingLeftItem = false;
                }
            }
        }
    }

    /// <summary>
    /// Called by the input-authority peer and executed on all peers; in host mode the host counts
    /// as the source player.
    /// </summary>
    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_AttachObject(NetworkObject obj)
    {
        if (_fixedJoint == null)
        {
            Debug.Log("AttachItem");
            pickedItem = obj;
            _fixedJoint = pickedItem.AddComponent<FixedJoint>();
            // Joins the object to this hand's own Rigidbody, so the object follows the hand
            // through physics rather than by parenting.
            _fixedJoint.connectedBody = gameObject.GetComponent<Rigidbody>();
            party = pickedItem.GetComponent<IParty>();
            // Only objects exposing IParty change the hand's buttons, and only on the peer that
            // controls this player.
            if (party != null && playerAvatarScript.playerController.HasInputAuthority)
            {
                inputValueManager.QE_ButtonSwitchToParty(isRightHand);
            }
            if(isRightHand)
            {
                playerAvatarScript.isContactingRightObject = false;
                playerAvatarScript.rightObjectAttached= true;
            }
            else
            {
                playerAvatarScript.isContactingLeftObject = false;
                playerAvatarScript.leftObjectAttached = true;
            }
        }
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_DetachObject()
    {
        Debug.Log("DetachObject############");
        // party was cached at attach, so the button switch back to punch happens only if the held
        // object had IParty.
        if (party != null)
        {
            Debug.Log("party is not null");

            if (playerAvatarScript.playerController.HasInputAuthority)
            {
                inputValueManager.QE_ButtonSwitchToPunch(isRightHand);
                Debug.Log("QE Button Switched To Punch");
            }
            party = null;
        }
        if (_fixedJoint != null)
        {
            // Unity's Destroy is deferred to the end of the frame, so the joint still exists until
            // then.
            Destroy(_fixedJoint);
            Debug.Log("Destroy fixedJoint");
        }
        // The contact flag is left as it is. The contact may have ended while the object was held,
        // so contactedObject is cleared here as no exit will clear it.
        contactedObject = null;
        pickedItem = null;
        if (isRightHand)
        {
            playerAvatarScript.rightObjectAttached = false;
        }
        else
        {
            playerAvatarScript.leftObjectAttached = false;
        }
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_AttachItem(NetworkObject obj)
    {
        // Unlike RPC_AttachObject, this does not check _fixedJoint before adding a new joint.
        pickedItem = obj;
        // The item is snapped to the attach point before the joint is created, so the joint holds
        // it in that aligned pose.
        pickedItem.transform.position = handWeaponAttachPoint.position;
        pickedItem.transform.rotation = handWeaponAttachPoint.rotation;

        _fixedJoint = pickedItem.AddComponent<FixedJoint>();
        _fixedJoint.connectedBody = weaponAttachRb;
        // Parenting to the attach point also makes the item follow the hand's transform.
        pickedItem.gameObject.transform.SetParent(handWeaponAttachPoint);

        if (pickedItem.GetComponent<IUsable>() != null && playerAvatarScript.playerController.HasInputAuthority)
        {
            inputValueManager.ButtonSwitchToUse(isRightHand,false);
        }
        // Guns get their ammo text shown and filled with the gun's current counts for this hand.
        var gun = pickedItem.GetComponent<IGun>();
        if (gun != null)
        {
            playerAvatarScript.playerScript.RPC_ActivateAmmoText(isRightHand);
            playerAvatarScript.playerScript.RPC_PistolAmmoTextUpdate(gun.CurrentAmmo, gun.MaxAmmo, gun.CurrentMagazine, isRightHand);
            Debug.Log("&&&&&&&&&&");
            Debug.Log(playerAvatarScript.isContactingRightItem + " " + playerAvatarScript.playerController.HasInputAuthority);
        }
        if (isRightHand)
        {
            playerAvatarScript.isContactingRightItem = false;
            playerAvatarScript.rightItemAttached = true;
        }
        else
        {
            playerAvatarScript.isContactingLeftItem = false;
            playerAvatarScript.leftItemAttached = true;
        }
        // Stops the hand's collider from pushing against the held item; RPC_DetachItem turns
        // collision back on.
        Physics.IgnoreCollision(obj.GetComponent<Collider>(), _collider);
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_DetachItem()
    {
        // Does nothing when no item is held, so a repeated detach has no effect.
        if (pickedItem != null)
        {
            Debug.Log("DettachWeaponFinally");

            var usable = pickedItem.GetComponent<IUsable>();
            if (usable != null)
            {
                // StopUse runs only with state authority, which is the only place Pistol.Shoot
                // fires.
                if (playerAvatarScript.playerController.HasStateAuthority)
                {
                    usable.StopUse(playerAvatarScript, isRightHand);
                }
                if (playerAvatarScript.playerController.HasInputAuthority)
                {
                    inputValueManager.ButtonSwitchToPickUp(isRightHand, false);
                }
            }
            if (pickedItem.GetComponent<IGun>() != null)
            {
                playerAvatarScript.playerScript.RPC_DeactivateAmmoText(isRightHand);
            }

            // Reads the joint from the item itself rather than relying on the cached field.
            _fixedJoint = pickedItem.GetComponent<FixedJoint>();
            if (_fixedJoint != null)
            {
                Destroy(_fixedJoint);
            }

            pickedItem.transform.SetParent(_grabbableObjects.transform);
            // Uses contactedWeapon, which OnTriggerExit leaves in place while an item is attached,
            // so it normally still names the held item.
            Physics.IgnoreCollision(contactedWeapon.GetComponent<Collider>(), _collider, false);
            contactedWeapon = null;
            
            pickedItem = null;

            if (isRightHand)
            {
                playerAvatarScript.isContactingRightItem = false;
                playerAvatarScript.rightItemAttached = false;
            }
            else 
            {
                playerAvatarScript.isContactingLeftItem = false;
                playerAvatarScript.leftItemAttached = false;
            }
        }

    }


}
