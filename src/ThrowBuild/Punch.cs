/*
 * Each network tick, sets the networked IsPunching flag for one fist. It is true while the
 * matching hand's punch time on the root PlayerAvatarScript is below 0.5: a RightPunchTime of 0.2
 * sets it for a right fist, and 0.6 clears it. With no controller found, the value is left
 * unchanged.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class Punch : NetworkBehaviour
    {
        [Networked]
        public bool IsPunching { get; set; }
        
        public bool isRight;
    
        
        private Rigidbody _rb;
        private PlayerAvatarScript _playerController;
    
        public override void Spawned()
        {
            _rb = GetComponent<Rigidbody>();
            _playerController = transform.root.GetComponent<PlayerAvatarScript>();
        }

        public override void FixedUpdateNetwork()
        {
            if (_playerController != null)
            {
                if ((isRight && _playerController.RightPunchTime < 0.5f) || (!isRight && _playerController.LeftPunchTime < 0.5f))
                {
                    IsPunching = true;
                }
                else
                {
                    IsPunching = false;
                }
            }
        }
    }
}
