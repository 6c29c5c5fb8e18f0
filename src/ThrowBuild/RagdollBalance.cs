/*
 * Each network tick, casts a ray 15 units down from _RB along its local down axis. A hit within
 * 0.3 of the 0.4 ride height on a Ground-tagged object marks this object's PlayerAvatarScript as
 * grounded and, on the first such tick, clears its jumping flag. A damped spring force is then
 * computed from the ride-height error and the relative speed along the ray, and applied to the hit
 * object's Rigidbody if it has one.
 */
using UnityEngine;
using Fusion;
using Unity.VisualScripting;

namespace ThrowBuild
{
    public class RagdollBalance : NetworkBehaviour
    {
        public Vector3 DownDir = new Vector3(0f, -1f, 0f);
        private float rideHeight = 0.4f;
        private float rideSpringStrength = 2000f;
        private float rideSpringDamper = 200f;
        private RaycastHit _rayHit;
        private Ray ray;
        public Rigidbody _RB;
        private bool _rayDidHit;
        private bool groundcheck;

        private PlayerAvatarScript _playerAvatarScript;

        void Start()
        {
            ray = new Ray(_RB.transform.position, _RB.transform.up * -1);
            _playerAvatarScript = GetComponent<PlayerAvatarScript>();
        }
    
        public override void FixedUpdateNetwork()
        {
            Debug.DrawRay(_RB.transform.position,_RB.transform.up * -3, Color.red);
            
            if (Physics.Raycast(_RB.transform.position, _RB.transform.up * -1, out _rayHit, 15f))
            {
                _rayDidHit = true;
            }
            else
            {
                _rayDidHit = false;
            }
            
            if (_rayDidHit)
            {
                Vector3 vel = _RB.velocity;
                Vector3 rayDir = transform.TransformDirection(DownDir);
                Vector3 otherVel = Vector3.zero;

                if (_rayHit.rigidbody != null)
                {
                    otherVel = _rayHit.rigidbody.velocity;
                }
                
                // relVel is the speed along the down direction relative to the hit body; a
                // positive value means the body is closing on it.
                float rayDirVel = Vector3.Dot(rayDir, vel);
                float otherDirVel = Vector3.Dot(rayDir, otherVel);
                float relVel = rayDirVel - otherDirVel;
                float rayHitDist = _rayHit.distance - rideHeight;

                if (rayHitDist <= 0.3f &&
                    (_rayHit.collider.gameObject.transform.root.CompareTag("Ground") ||
                     _rayHit.collider.gameObject.CompareTag("Ground")))
                {
                    // groundcheck makes IsJumping go false only on the tick of landing, not on
                    // every grounded tick.
                    if (groundcheck == false)
                    {
                        groundcheck = true;

                        if (_playerAvatarScript != null)
                        {
                            _playerAvatarScript.IsJumping = false;
                        }
                    }

                    if (_playerAvatarScript != null)
                    {
                        _playerAvatarScript.IsGrounded = true;
                    }
                }
                else
                {
                    groundcheck = false;

                    if (_playerAvatarScript != null)
                    {
                        _playerAvatarScript.IsGrounded = false;
                    }
                }

                // Example: a hit distance of 0.3 gives an error of -0.1, and at zero relative
                // speed the force is -200. Positive results, such as 200 at distance 0.5, are set
                // to zero, as is any hit whose root is not tagged Ground.
                float springForce = (rayHitDist * rideSpringStrength) - (relVel * rideSpringDamper);

                if (springForce > 0 || !_rayHit.collider.gameObject.transform.root.CompareTag("Ground"))
                {
                    springForce = 0;
                }
            
                if (_rayHit.rigidbody != null)
                {
                    _rayHit.rigidbody.AddForceAtPosition(rayDir * springForce, _rayHit.point);
                }
            }
        }
    }
}
