/*
 * Networked pistol that fires repeatedly while in use. Use starts a coroutine that calls Shoot
 * every shootingInterval seconds, and StopUse stops it. Shoot acts only with state authority. It
 * either fires a pooled bullet and spends one round, or, when the pistol is empty, starts a timed
 * reload or spends the last magazine. Ammo, magazine and reload state are networked properties,
 * and ammo text changes go through the player's RPCs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using MoreMountains.Feedbacks;
using TMPro;
using Fusion;
using static Fusion.Collider2D;
using static Unity.VisualScripting.Metadata;
using static UnityEngine.EventSystems.EventTrigger;

public class Pistol : NetworkBehaviour, IUsable, IGun
{

    public Transform spawnBulletPosition;

    public TMP_Text rightHandPistolAmmoText;
    public TMP_Text leftHandPistolAmmoText;

    [SerializeField][Networked] private float reloadTime { get; set; } = 2f;
    [Networked] private int _CurrentAmmo { get; set; } = 30;
    [SerializeField][Networked] private int _MaxAmmo { get; set; } = 30;
    [Networked] private int _CurrentMagazine { get; set; } = 3;
    [Networked] public bool isReloading { get; set; }

    private Coroutine shootingCoroutine;
    public float shootingInterval = 0.2f;

    public Transform bulletHeading;

    public int CurrentAmmo
    {
        get { return _CurrentAmmo; }
        set { _CurrentAmmo = value; }
    }

    public int MaxAmmo { get { return _MaxAmmo; } }

    public int CurrentMagazine
    {
        get { return _CurrentMagazine; }
        set { _CurrentMagazine = value; }
    }

    /// <summary>
    /// Both hands make the same call; the hand only chooses which ammo text is updated.
    /// </summary>
    public void Use(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        if (isRightHand)
        {
            ManageShoot(playerAvatarScript, isRightHand, true);
        }
        else
        {
            ManageShoot(playerAvatarScript, isRightHand, true);
        }
    }

    public void StopUse(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        if (isRightHand)
        {
            ManageShoot(playerAvatarScript, isRightHand, false);
        }
        else
        {
            ManageShoot(playerAvatarScript, isRightHand, false);
        }
    }

    public void ManageShoot(PlayerAvatarScript playerAvatarScript, bool isRightHand, bool isShooting) 
    {
        Debug.Log(isShooting);
        if (isShooting)
        {
            // The null check keeps repeated Use calls from starting a second firing loop.
            if (shootingCoroutine == null)
            {
                shootingCoroutine = StartCoroutine(ShootCoroutine(playerAvatarScript, isRightHand));
                Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%");
            }
        }
        else
        {
            if (shootingCoroutine != null)
            { 
                Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                StopCoroutine(shootingCoroutine); 
                shootingCoroutine = null;
                Debug.Log("***************************");
            }
        }
    }

    private IEnumerator ShootCoroutine(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        // Fires at once, then once per interval until ManageShoot stops it; with 0.2 seconds that
        // is up to five Shoot calls a second.
        while (true) 
        { 
            Shoot(playerAvatarScript, isRightHand);
            yield return new WaitForSeconds(shootingInterval);
        }
    }

         
    public void Shoot(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        // On peers without state authority the loop still runs, but each Shoot call does nothing.
        if(HasStateAuthority)
        { 
            if (CurrentAmmo > 0 && !isReloading)
            {
                var bullet = PoolManager.Instance._pool.Get().gameObject.GetComponent<NetworkObject>();

                bullet.GetComponent<Bullet>().Shoot(AimDir, spawnBulletPosition.position, spawnBulletPosition.rotation);

                Physics.IgnoreCollision(bullet.GetComponent<Collider>(), this.gameObject.GetComponent<Collider>());



                // The pre-decrement sends the new count, for example 30 becomes 29.
                playerAvatarScript.playerScript.RPC_PistolAmmoTextUpdate(--CurrentAmmo, MaxAmmo, CurrentMagazine, isRightHand);
                Debug.Log("Shoot! CurrentAmmo: " + CurrentAmmo);
            }
            else if (CurrentMagazine <= 0)
            {
                Debug.Log("No more magazine remains######");
            }
            else if (CurrentAmmo <= 0 && CurrentMagazine > 1 && !isReloading)
            {
                StartCoroutine(Reload(playerAvatarScript, isRightHand));
            }
            else if (CurrentAmmo <= 0 && CurrentMagazine == 1)
            {
                playerAvatarScript.playerScript.RPC_PistolAmmoTextUpdate(CurrentAmmo, MaxAmmo, --CurrentMagazine, isRightHand);
            }
        }
    }

    public override void Spawned()
    {
        // The scene needs objects with these names; both texts start hidden until a hand shows
        // one.
        rightHandPistolAmmoText = GameObject.Find("RightHandPistolAmmoText").GetComponent<TMP_Text>();
        leftHandPistolAmmoText = GameObject.Find("LeftHandPistolAmmoText").GetComponent<TMP_Text>();
        rightHandPistolAmmoText.enabled = false;
        leftHandPistolAmmoText.enabled = false;
    }

    /// <summary>
    /// isReloading is set first, so Shoot calls during the wait neither fire nor start another
    /// reload. Afterwards ammo is refilled and one magazine is spent, for example 3 becomes 2.
    /// </summary>
    private IEnumerator Reload(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        isReloading = true;
        Debug.Log("Reloading...");
        yield return new WaitForSeconds(reloadTime);
        CurrentAmmo = MaxAmmo;
        playerAvatarScript.playerScript.RPC_PistolAmmoTextUpdate(CurrentAmmo, MaxAmmo, --CurrentMagazine, isRightHand);
        isReloading = false;
        Debug.Log("Reload Completed");
    }

    public Vector3 AimDir
    {
        get
        {
            // Unit vector from the spawn point toward bulletHeading; it is zero if the two points
            // coincide.
            return (bulletHeading.position - spawnBulletPosition.position).normalized;
        }
    }
}
