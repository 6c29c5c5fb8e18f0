/*
 * Turns Input System actions for a player's hands, movement, running, jumping and punching into
 * flags and a move vector stored on NetworkManager.Instance.data. Awake attaches one handler per
 * action to its press and release events, and OnDestroy detaches the same pairs. Each handler
 * reads the callback value and passes it to a matching setter, which writes one field of the
 * shared data. At runtime, pick-up and use, and punch and party, are swapped per hand by enabling
 * one action of the pair and disabling the other, so only the enabled one delivers input. The
 * party and use setters consult playerAvatarScript, so it must be assigned before those buttons
 * are pressed.
 */
using UnityEngine;
using Fusion;
using UnityEngine.InputSystem;

namespace ThrowBuild
{
    public class InputValueManager : NetworkBehaviour
    {
        /// <summary>
        /// Every reference here must be assigned in the Inspector, because Awake, OnDestroy and
        /// OnEnable dereference them without a null check.
        /// </summary>
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference rightPickUpAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference leftPickUpAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference rightWeaponDropAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference leftWeaponDropAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference rightPartyAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference leftPartyAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference rightUseAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference leftUseAction;
        
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference moveAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference runAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference leftPunchAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference rightPunchAction;
        [Header("Character Input Values")]
        [SerializeField] private InputActionReference jumpAction;

        /// <summary>
        /// Read only by the party and use setters to see what each hand holds; if it is null, the
        /// first press or release of those buttons throws.
        /// </summary>
        public PlayerAvatarScript playerAvatarScript;

        void Awake()
        {
            // Buttons subscribe to both started and canceled, so the handler runs once on press
            // with true and once on release with false, giving a held state rather than a one-shot
            // event.
            rightPickUpAction.action.started += OnRightPickUp;
            rightPickUpAction.action.canceled += OnRightPickUp;
            leftPickUpAction.action.started += OnLeftPickUp;
            leftPickUpAction.action.canceled += OnLeftPickUp;

            rightWeaponDropAction.action.started += OnRightWeaponDrop;
            rightWeaponDropAction.action.canceled += OnRightWeaponDrop;
            leftWeaponDropAction.action.started += OnLeftWeaponDrop;
            leftWeaponDropAction.action.canceled += OnLeftWeaponDrop;

            rightPartyAction.action.started += OnRightParty;
            rightPartyAction.action.canceled += OnRightParty;
            leftPartyAction.action.started += OnLeftParty;
            leftPartyAction.action.canceled += OnLeftParty;

            rightUseAction.action.started += OnRightUse;
            rightUseAction.action.canceled += OnRightUse;
            leftUseAction.action.started += OnLeftUse;
            leftUseAction.action.canceled += OnLeftUse;

            // Move listens to performed rather than started, so every change of the vector is
            // forwarded, and canceled reads the default zero vector when input stops.
            moveAction.action.performed += OnMove;
            moveAction.action.canceled += OnMove;
            // Run also listens to performed, so an interaction that completes after the press
            // forwards the button state a second time.
            runAction.action.started += OnRun;
            runAction.action.performed += OnRun;
            runAction.action.canceled += OnRun;
            leftPunchAction.action.started += OnLeftPunch;
            leftPunchAction.action.canceled += OnLeftPunch;
            rightPunchAction.action.started += OnRightPunch;
            rightPunchAction.action.canceled += OnRightPunch;
            jumpAction.action.started += OnJump;
            jumpAction.action.canceled += OnJump;
        }

        /// <summary>
        /// The actions are shared assets, so the handlers added in Awake are removed when this
        /// object goes away.
        /// </summary>
        void OnDestroy()
        {
            rightPickUpAction.action.started -= OnRightPickUp;
            rightPickUpAction.action.canceled -= OnRightPickUp;
            leftPickUpAction.action.started -= OnLeftPickUp;
            leftPickUpAction.action.canceled -= OnLeftPickUp;

            rightWeaponDropAction.action.started -= OnRightWeaponDrop;
            rightWeaponDropAction.action.canceled -= OnRightWeaponDrop;
            leftWeaponDropAction.action.started -= OnLeftWeaponDrop;
            leftWeaponDropAction.action.canceled -= OnLeftWeaponDrop;

            rightPartyAction.action.started -= OnRightParty;
            rightPartyAction.action.canceled -= OnRightParty;
            leftPartyAction.action.started -= OnLeftParty;
            leftPartyAction.action.canceled -= OnLeftParty;

            rightUseAction.action.started -= OnRightUse;
            rightUseAction.action.canceled -= OnRightUse;
            leftUseAction.action.started -= OnLeftUse;
            leftUseAction.action.canceled -= OnLeftUse;

            moveAction.action.performed -= OnMove;
            moveAction.action.canceled -= OnMove;
            runAction.action.started -= OnRun;
            runAction.action.performed -= OnRun;
            runAction.action.canceled -= OnRun;
            leftPunchAction.action.started -= OnLeftPunch;
            leftPunchAction.action.canceled -= OnLeftPunch;
            rightPunchAction.action.started -= OnRightPunch;
            rightPunchAction.action.canceled -= OnRightPunch;
            jumpAction.action.started -= OnJump;
            jumpAction.action.canceled -= OnJump;
        }

        /// <summary>
        /// The two use actions are not enabled here; ButtonSwitchToUse is the only place in this
        /// class that enables them.
        /// </summary>
        private void OnEnable()
        {
            rightPickUpAction.action.Enable();
            leftPickUpAction.action.Enable();
            rightWeaponDropAction.action.Enable();
            leftWeaponDropAction.action.Enable();
            rightPartyAction.action.Enable();
            leftPartyAction.action.Enable();
            moveAction.action.Enable();
            runAction.action.Enable();
            leftPunchAction.action.Enable();
            rightPunchAction.action.Enable();
            jumpAction.action.Enable();
        }

        public override void Spawned()
        {
        }
        




        /// <summary>
        /// ReadValueAsButton is true while the control is past its press point, so the started
        /// callback passes true and the canceled callback passes false.
        /// </summary>
        public void OnRightPickUp(InputAction.CallbackContext obj)
        {
            RightPickUpInput(obj.ReadValueAsButton());
        }
        
        public void OnLeftPickUp(InputAction.CallbackContext obj)
        {
            LeftPickUpInput(obj.ReadValueAsButton());
        }
        
        public void OnRightWeaponDrop(InputAction.CallbackContext obj)
        {
            RightWeaponDropInput(obj.ReadValueAsButton());
        }
        
        public void OnLeftWeaponDrop(InputAction.CallbackContext obj)
        {
            LeftWeaponDropInput(obj.ReadValueAsButton());
        }

        /// <summary>
        /// Moves one hand from pick-up to use by disabling its pick-up action and enabling its use
        /// action; a two-handed gun also disables the other hand's pick-up, so neither hand can
        /// pick up. Example: isRightHand true and isTwoHandGun true leave rightUse enabled and both
        /// pick-ups disabled, with leftUse untouched.
        /// </summary>
        public void ButtonSwitchToUse(bool isRightHand, bool isTwoHandGun)
        {
            Debug.Log("buttonsuccessfullyswitched");
            if (isRightHand)
            {
                // Disabling an action while it is held cancels it, so its canceled handler runs
                // and the pick-up flag for this hand is written as false.
                rightPickUpAction.action.Disable();
                rightUseAction.action.Enable();

                if (isTwoHandGun)
                {
                    leftPickUpAction.action.Disable();
                }
            }

            else if (!isRightHand)
            {
                leftPickUpAction.action.Disable();
                leftUseAction.action.Enable();
                
                if (isTwoHandGun)
                {
                    rightPickUpAction.action.Disable();
                }
            }
        }

        /// <summary>
        /// Undoes ButtonSwitchToUse for the same arguments; the isTwoHandGun value must match the
        /// one used for the switch to use, or the other hand's pick-up is left disabled or is
        /// enabled when it was not disabled before.
        /// </summary>
        public void ButtonSwitchToPickUp(bool isRightHand, bool isTwoHandGun)
        {
            if (isRightHand)
            {
                rightUseAction.action.Disable();
                rightPickUpAction.action.Enable();

                if (isTwoHandGun)
                {
                    leftPickUpAction.action.Enable();
                }
            }

            else if (!isRightHand)
            {
                leftUseAction.action.Disable();
                leftPickUpAction.action.Enable();

                if (isTwoHandGun)
                {
                    rightPickUpAction.action.Enable();
                }
            }
        }
        
        /// <summary>
        /// Same swap for punch and party on one hand: punch is disabled and party enabled, and
        /// QE_ButtonSwitchToPunch reverses it. There is no two-handed case here.
        /// </summary>
        public void QE_ButtonSwitchToParty(bool isRightHand)
        {
            Debug.Log("QE_buttonsuccessfullyswitched");
            if (isRightHand)
            {
                rightPunchAction.action.Disable();
                rightPartyAction.action.Enable();
            }
            else if (!isRightHand)
            {
                leftPunchAction.action.Disable();
                leftPartyAction.action.Enable();
            }
        }

        public void QE_ButtonSwitchToPunch(bool isRightHand)
        {
            if (isRightHand)
            {
                rightPartyAction.action.Disable();
                rightPunchAction.action.Enable();
            }
            else
            {
                leftPartyAction.action.Disable();
                leftPunchAction.action.Enable();
            }
        }
        
        public void OnRightParty(InputAction.CallbackContext obj)
        {
            RightPartyInput(obj.ReadValueAsButton());
            
        }
        
        public void OnLeftParty(InputAction.CallbackContext obj)
        {
            LeftPartyInput(obj.ReadValueAsButton());
        }
        
        
        public void OnRightUse(InputAction.CallbackContext obj)
        {
            RightUseInput(obj.ReadValueAsButton());
        }
        
        public void OnLeftUse(InputAction.CallbackContext obj)
        {
            LeftUseInput(obj.ReadValueAsButton());
        }


        
        
        
        
        public void OnMove(InputAction.CallbackContext obj)
        {
            MoveInput(obj.ReadValue<Vector2>());
        }
        
        public void OnRun(InputAction.CallbackContext obj)
        {
            RunInput(obj.ReadValueAsButton());
        }
        public void OnLeftPunch(InputAction.CallbackContext obj)
        {
            LeftPunchInput(obj.ReadValueAsButton());
        }
        public void OnRightPunch(InputAction.CallbackContext obj)
        {
            RightPunchInput(obj.ReadValueAsButton());
        }
        public void OnJump(InputAction.CallbackContext obj)
        {
            JumpInput(obj.ReadValueAsButton());
        }





        
        /// <summary>
        /// Each setter overwrites a single field of NetworkManager.Instance.data, so the latest
        /// callback wins; nothing here queues or debounces presses.
        /// </summary>
        public void RightPickUpInput(bool newState)
        {
            NetworkManager.Instance.data.isRightPicking = newState;
            
        }
        
        
        public void LeftPickUpInput(bool newState)
        {
            NetworkManager.Instance.data.isLeftPicking = newState;
        }

        public void RightWeaponDropInput(bool newState)
        {
            NetworkManager.Instance.data.isDroppingRightWeapon = newState;
        }
        
        public void LeftWeaponDropInput(bool newState)
        {
            NetworkManager.Instance.data.isDroppingLeftWeapon = newState;
        }

        /// <summary>
        /// A press only counts while that hand holds an item or object; a release always counts, so
        /// one after dropping does not leave the flag set.
        /// </summary>
        public void RightPartyInput(bool newPartyState)
        {
            if (playerAvatarScript.rightItemAttached || playerAvatarScript.rightObjectAttached || !newPartyState)
            {
                NetworkManager.Instance.data.rightParty = newPartyState;
            }
        }
        
        /// <summary>
        /// Same gate as RightPartyInput using the left-hand attachment flags: a press while the
        /// left hand holds neither an item nor an object is ignored, and leftParty keeps its old
        /// value.
        /// </summary>
        public void LeftPartyInput(bool newPartyState)
        {
            if (playerAvatarScript.leftItemAttached || playerAvatarScript.leftObjectAttached || !newPartyState)
            {
                NetworkManager.Instance.data.leftParty = newPartyState;
            }
        }
        
        
        
        
        /// <summary>
        /// Use is gated on an attached item only, so a held object alone never sets the use flag;
        /// a release always clears it.
        /// </summary>
        public void RightUseInput(bool newRightItemState)
        {
            if (playerAvatarScript.rightItemAttached || !newRightItemState)
            {
                NetworkManager.Instance.data.rightUse = newRightItemState;
            }
        }
        
        /// <summary>
        /// Left-hand mirror of RightUseInput, checking leftItemAttached only.
        /// </summary>
        public void LeftUseInput(bool newLeftItemState)
        {
            if (playerAvatarScript.leftItemAttached || !newLeftItemState)
            {
                NetworkManager.Instance.data.leftUse = newLeftItemState;
            }
        }
        
        
        
        
        
        
        
        /// <summary>
        /// Stores the vector exactly as read, with no normalising or dead zone applied here.
        /// </summary>
        public void MoveInput(Vector2 newMoveDirection)
        {
            NetworkManager.Instance.data.moveDirection = newMoveDirection;
        }

        public void RunInput(bool newRunState)
        {
            NetworkManager.Instance.data.isRunning = newRunState;
        }

        public void LeftPunchInput(bool newLeftPunchState)
        {
            NetworkManager.Instance.data.leftPunch = newLeftPunchState;
        }
        
        public void RightPunchInput(bool newRightPunchState)
        {
            NetworkManager.Instance.data.rightPunch = newRightPunchState;
        }
        
        public void JumpInput(bool newJumpState)
        {
            NetworkManager.Instance.data.jump = newJumpState;
        }
        
        
    }
}
