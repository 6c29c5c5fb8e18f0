/*
 * Per-player network controller that owns the avatar link, the camera, the aim data and the HUD
 * updates for one player. On spawn, the input-authority peer asks the state authority to spawn an
 * avatar prefab. The state authority then broadcasts the avatar's id through RPC_SetAvatar every
 * tick while setComplete is false, which sets _playerAvatarScript on each peer that can resolve
 * it. Once linked, the input-authority peer raycasts each tick for an aim point, sends that point
 * and the camera rotation to all peers, and keeps the virtual camera on the avatar. The state
 * authority drives the owning peer's health, faint-count and ammo text through targeted RPCs.
 */
using Cinemachine;
using System.Collections.Generic;
using Fusion;
using Fusion.Addons.Physics;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class PlayerScript : NetworkBehaviour
{
    /// <summary>
    /// Written by RPC_SpawnAvatar on the state authority and converted to its NetworkId when passed
    /// to RPC_SetAvatar.
    /// </summary>
    [Networked] NetworkObject playerAvatar { get; set; }
    public PlayerAvatarScript _playerAvatarScript;
    /// <summary>
    /// Indexed with characterNumber - 1, so character numbers are 1-based: number 2 spawns element
    /// 1.
    /// </summary>
    [SerializeField] List<NetworkPrefabRef> _playerAvatarPrefabs = new List<NetworkPrefabRef>();



    public NetworkObject playerController;
    public Vector3 spawnPosition;
    /// <summary>
    /// While false, the state authority resends RPC_SetAvatar every tick, so late or unresolved
    /// peers still get the link.
    /// </summary>
    bool setComplete = false;

    GameObject _camera;

    CinemachineVirtualCamera _virtualCamera;
    Quaternion cameraRotation;

    /// <summary>
    /// The ray begins this many units in front of the camera, so surfaces closer than that are
    /// never hit.
    /// </summary>
    public float rayStartOffset = 13f;

    Slider _HealthSlider;
    TMP_Text _faintCountText;
    TMP_Text rightHandPistolAmmoText;
    TMP_Text leftHandPistolAmmoText;

    public int teamNumber;
    public int characterNumber;
    public Vector3 aimDirection;

    public override void Spawned()
    {
        name = $"{Object.InputAuthority} " + "Controller";
        playerController = Object;

        if (HasInputAuthority)
        {
            // The state authority checks the number against the prefab list before spawning.
            RPC_SpawnAvatar(NetworkManager.Instance.characterCount);
        }

        // Disable the camera if WE are here but it's not our player
        if (!HasInputAuthority)
        {
            // The true argument includes inactive children, so no other player's virtual camera
            // stays enabled on this peer.
            foreach (var comp in GetComponentsInChildren<CinemachineVirtualCamera>(true))
            {
                comp.enabled = false;
            }
        }
        if (HasInputAuthority)
        {
            _virtualCamera = gameObject.GetComponentInChildren<CinemachineVirtualCamera>();
        }

        _camera = GameObject.FindWithTag("MainCamera");

        // GameObject.Find matches exact names; if any HUD object is absent, GetComponent is called
        // on null and Spawned throws.
        _HealthSlider = GameObject.Find("Health_Slider").GetComponent<Slider>();
        _faintCountText = GameObject.Find("FaintCount_Text").GetComponent<TMP_Text>();
        rightHandPistolAmmoText = GameObject.Find("RightHandPistolAmmoText").GetComponent<TMP_Text>();
        leftHandPistolAmmoText = GameObject.Find("LeftHandPistolAmmoText").GetComponent<TMP_Text>();

        // Ammo texts remain hidden until RPC_ActivateAmmoText enables them.
        rightHandPistolAmmoText.enabled = false;
        leftHandPistolAmmoText.enabled = false;
    }
    public override void FixedUpdateNetwork()
    {
        
        if (HasStateAuthority && setComplete == false)
        {
            RPC_SetAvatar(playerAvatar, Object.InputAuthority);
        }

        // _playerAvatarScript is only assigned once an avatar RPC has arrived, so until then
        // nothing is sent to the avatar.
        if (HasInputAuthority && _playerAvatarScript != null)
        {
            // A miss still sends an RPC, with a zero point and isAiming false, so receivers can
            // stop aiming.
            if (GetAimPoint(out Vector3 aimPoint))
            {
                RPC_AimPointUpdate(aimPoint, true);
            }
            else
            {
                RPC_AimPointUpdate(Vector3.zero, false);
            }

            // The camera follows the parent of the ragdoll, not the ragdoll itself.
            SetCameraTarget(_playerAvatarScript.ragdollPlayer.transform.parent);

            
            // Looks up the camera again if it was not found in Spawned or has since been
            // destroyed.
            if (_camera == null)
            {
                _camera = GameObject.FindWithTag("MainCamera");
            }
            

            cameraRotation = _camera.transform.localRotation;
            RPC_CameraRotation(cameraRotation);
        }

        // GetInput only succeeds where input for this object is available, and the data goes to
        // the avatar only after it is linked.
        if (GetInput(out NetworkInputData data) && _playerAvatarScript != null)
        {
            _playerAvatarScript.InputDataUpdate(data);
        }
    }
    public void SetCameraTarget(Transform target)
    {
        // _virtualCamera is only set on the input-authority peer, which is the only caller.
        _virtualCamera.Follow = target;
        _virtualCamera.LookAt = target;
    }
    public bool GetAimPoint(out Vector3 aimPoint)
    {
        // Perform the raycast directly from the camera's forward direction
        Vector3 rayStart = Camera.main.transform.position + Camera.main.transform.forward * rayStartOffset;
        Ray ray = new Ray(rayStart, Camera.main.transform.forward);

        if (Physics.Raycast(ray, out RaycastHit hit, 100))
        {
            aimPoint = hit.point;
            return true; // Found a valid hit point
        }
        else
        {
            aimPoint = Vector3.zero; // No hit point found
            return false;
        }
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_CameraRotation(Quaternion rotation)
    {
        cameraRotation = rotation;
        // Rotation is stored even without an avatar; it is forwarded only once the link exists.
        if (_playerAvatarScript != null)    // the avatar link may not have arrived on this peer yet
            _playerAvatarScript.CameraRotationUpdate(cameraRotation);
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_AimPointUpdate(Vector3 aimPoint, bool isAiming)
    {
        if (_playerAvatarScript != null)
            _playerAvatarScript.AimPointUpdate(aimPoint, isAiming);
    }



    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_SetAvatar(NetworkId objectId, PlayerRef player)
    {
        // FindObject returns null if the avatar has not replicated to this peer yet; the state
        // authority resends the RPC on the next tick.
        playerAvatar = Runner.FindObject(objectId);
        if (playerAvatar == null)
        {
            Debug.LogError("Cannot find player avatar object : " + objectId);
            return;
        }
        playerAvatar.gameObject.name = $"{player} Avatar";
        _playerAvatarScript = playerAvatar.GetComponent<PlayerAvatarScript>();
        _playerAvatarScript.InitializePlayer(this);
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_HealthUIUpdate()
    {
        // The health-to-max ratio is clamped into the slider's 0–1 range; this needs the avatar
        // link to exist on the owning peer.
        _HealthSlider.value = Mathf.Clamp01(_playerAvatarScript.health / _playerAvatarScript.maxHealth);
    }
    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_FaintCountUpdate()
    {
        _faintCountText.text = _playerAvatarScript.faintCount.ToString();
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_ActivateAmmoText(bool isRightHand)
    {
        if(isRightHand)
        {
            if(rightHandPistolAmmoText != null)
            {
                // The right-hand branch logs on activation; the left-hand branch does not.
                Debug.Log("rightHandPistolAmmoTextActivated######################");
                rightHandPistolAmmoText.enabled = true;
            }
        }
        else
        {
            if(leftHandPistolAmmoText != null)
            {
                leftHandPistolAmmoText.enabled = true;
            }
        }
    }
    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_DeactivateAmmoText(bool isRightHand)
    {
        if (isRightHand)
        {
            if (rightHandPistolAmmoText != null)
            {
                rightHandPistolAmmoText.enabled = false;
            }
        }
        else
        {
            if (leftHandPistolAmmoText != null)
            {
                leftHandPistolAmmoText.enabled = false;
            }
        }
    }
    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_PistolAmmoTextUpdate(int currentAmmo, int maxAmmo, int currentMagazine, bool isRightHand)
    {
        if (isRightHand)
        {
            // For example, 5, 12, 3 produce "Ammo 5 / 12 Magazine 3".
            rightHandPistolAmmoText.text = "Ammo " + currentAmmo.ToString() + " / " + maxAmmo.ToString() +
                " Magazine " + currentMagazine.ToString();
        }
        else
        {
            leftHandPistolAmmoText.text = "Ammo " + currentAmmo.ToString() + " / " + maxAmmo.ToString() +
                " Magazine " + currentMagazine.ToString();
        }
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_SpawnAvatar(int number)
    {
        // Accepts 1 through the prefab count; with three prefabs, 0 and 4 are rejected.
        if (number < 1 || number > _playerAvatarPrefabs.Count)
        {
            Debug.LogError("Invalid character number : " + number);
            return;
        }
        characterNumber = number;
        // Spawns at the controller's position; the state authority links the avatar locally right
        // away, and other peers link through RPC_SetAvatar.
        playerAvatar = Runner.Spawn(_playerAvatarPrefabs[characterNumber - 1], transform.position, Quaternion.identity);
        if(playerAvatar != null)
        {
            _playerAvatarScript = playerAvatar.GetComponent<PlayerAvatarScript>();
            _playerAvatarScript.InitializePlayer(this);
        }
    }
}
