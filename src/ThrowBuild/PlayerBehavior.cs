/*
 * Moves a networked player's ragdoll Rigidbody from keyboard axes. Spawned names the object after
 * its input authority, caches the ragdoll's Rigidbody, turns off child virtual cameras where the
 * local player lacks input authority, and finds a scene object named Camera. On the
 * input-authority side, Update reads the raw axes each frame and, while inAir is false, sends them
 * with the camera's rotation by RPC to the state authority, which sets the body's velocity.
 */
using UnityEngine;
using Fusion;
using Cinemachine;
using System;
using UnityEngine.Scripting;

namespace ThrowBuild
{
    public class PlayerBehavior : NetworkBehaviour
    {
        public bool useControls = true;
        [SerializeField] private GameObject ragdollPlayer;
        [SerializeField] private float moveSpeed = 5f;
        private Rigidbody physicsBody;
        private NetworkObject _networkObject;
        private Vector3 direction;
        private bool isGrounded;
        private bool inAir;
        private bool ragdollMode;
        NetworkCharacterController _cc;
        GameObject _player;
        GameObject _camera;
        Vector2 inputVector;
        
        public override void Spawned()
        {
            name = $"{Object.InputAuthority}"; 
            Debug.Log(name + "  InputAuth : " + HasInputAuthority + ", StateAuth : " + HasStateAuthority + ", Proxy : " + IsProxy + ", Server : " + Runner.IsServer + ", Client : " + Runner.IsClient);
            physicsBody = ragdollPlayer.GetComponent<Rigidbody>();

            if (!HasInputAuthority)
            {
                var vcs = GetComponentsInChildren<CinemachineVirtualCamera>(true);
                foreach (var vc in vcs)
                    vc.enabled = false;
            }
            
            _camera = GameObject.Find("Camera");
        }
        
        private void Update()
        {
            if (HasInputAuthority == true)
            {
                inputVector.x = Input.GetAxisRaw("Horizontal");
                inputVector.y = Input.GetAxisRaw("Vertical");
                
                PlayerGrounded();

                if (useControls == true)
                {
                    if (!ragdollMode)
                    {
                        PlayerInput();
                        PlayerSpeed();
                        PlayerRotation();
                        PlayerJump();
                    }

                    if (!inAir)
                    {
                        RPC_PlayerMovement(inputVector, _camera.transform.localRotation);
                    }
                    else if (inAir)
                    {
                        PlayerMovementAir();
                    }
                }
            }
        }

        private void PlayerGrounded()
        {
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
        public void RPC_PlayerMovement(Vector2 inputVector, Quaternion cameraRotation, RpcInfo info = default)
        {
            // Rotates the flat input into camera space, drops the vertical part and normalizes, so
            // input (1,1) moves at length 1 rather than 1.41, and zero input stays zero. Example:
            // a camera yaw of 90° turns input (1,0) into the world direction (0,0,-1).
            direction = cameraRotation * new Vector3(inputVector.x, 0f, inputVector.y);
            direction.y = 0;
            direction.Normalize();
            
            // Moves 80% of the way from the current velocity to the target on each call while
            // keeping the current vertical speed. Starting from rest with moveSpeed 5, the x
            // velocity becomes 4 after one call and 4.8 after two.
            physicsBody.velocity = Vector3.Lerp(physicsBody.velocity, direction * moveSpeed + new Vector3(0, physicsBody.velocity.y, 0), 0.8f);
        }

        private void PlayerInput()
        {
        }

        private void PlayerSpeed()
        {
        }

        private void PlayerRotation()
        {
        }

        private void PlayerJump()
        {
        }

        private void PlayerMovementAir()
        {
        }


        



        
    }
}
