/*
 * Four-barrel networked shotgun: Use and StopUse turn a repeating fire coroutine on or off, and
 * each shot pulls four bullets from PoolManager's pool and sends them from four spawn points.
 * Ammo, magazines and a timed reload gate firing, which happens on the state authority only.
 */
using Fusion;
using TMPro;
using UnityEngine;

public class ShotGun : NetworkBehaviour, IUsable
{
     public Transform spawnBulletPosition1; // bulletSpwan Point 
     public Transform spawnBulletPosition2; // bulletSpwan Point
     public Transform spawnBulletPosition3; // bulletSpwan Point
     public Transform spawnBulletPosition4; // bulletSpwan Point
     /// <summary>
     /// Seconds that Reload waits before refilling ammo.
     /// </summary>
     public float reloadTime;        // Reload time

    public TMP_Text ammoText;
    public TMP_Text magazineText;

    public int currentMagazine;
    public int maxAmmo;        // the maximum number of bullets
    public int currentAmmo;        // the current number of bullets
    public bool isReloading;       // Whether to reload

    /// <summary>
    /// Handle of the running fire loop; it is null when not firing, which keeps at most one loop
    /// alive.
    /// </summary>
    private Coroutine ShootingCoroutine;
    
    //Define the Transform from which the bullet fires
    public Transform bulletHeading1;
    /// <summary>
    /// Used only in the displayed total; Shoot checks currentMagazine, not this field.
    /// </summary>
    public int maxMagazine = 2;

    //Define the bullet transform
    public Transform bulletHeading2;
    //Define the bullet transform
    public Transform bulletHeading3;

    //Define the bullet transform
    public Transform bulletHeading4;
    // Define the firing interval in seconds
    private float shootingInterval = 0.5f;

    public void Use(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        if (isRightHand)
        {
            // Fires while this hand's use is not complete and stops once it is; StopUse applies
            // the same rule.
            ManageShoot(!playerAvatarScript.rightUseComplete);
        }
        else
        {
            ManageShoot(!playerAvatarScript.leftUseComplete);
        }
    }

    public void StopUse(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        if (isRightHand)
        {
            ManageShoot(!playerAvatarScript.rightUseComplete);
        }
        else
        {
            ManageShoot(!playerAvatarScript.leftUseComplete);
        }
    }

    public void ManageShoot(bool isShooting)
    {
        // Starting while already firing, or stopping while idle, does nothing.
        if (isShooting)
        {
            if (ShootingCoroutine == null)
            {
                ShootingCoroutine = StartCoroutine(ShootCoroutine());
            }
        }
        else
        {
            if (ShootingCoroutine != null)
            {
                StopCoroutine(ShootingCoroutine);
                ShootingCoroutine = null;
            }
        }
    }

    public void Shoot()
    {
        if (HasStateAuthority)
        {
            // One round spends one ammo but launches four bullets. With currentAmmo at 0 outside a
            // reload nothing happens here, and the else branch only logs once magazines have run
            // out.
            if (currentAmmo > 0 && currentMagazine > 0 && !isReloading)
            {
                NetworkObject bulletObject1 = PoolManager.Instance._pool.Get().gameObject.GetComponent<NetworkObject>();
                NetworkObject bulletObject2 = PoolManager.Instance._pool.Get().gameObject.GetComponent<NetworkObject>();
                NetworkObject bulletObject3 = PoolManager.Instance._pool.Get().gameObject.GetComponent<NetworkObject>();
                NetworkObject bulletObject4 = PoolManager.Instance._pool.Get().gameObject.GetComponent<NetworkObject>();

                    bulletObject1.GetComponent<Bullet>().Shoot(AimDir1, spawnBulletPosition1.position, spawnBulletPosition1.rotation);
                    bulletObject2.GetComponent<Bullet>().Shoot(AimDir2, spawnBulletPosition2.position, spawnBulletPosition2.rotation);
                    bulletObject3.GetComponent<Bullet>().Shoot(AimDir3, spawnBulletPosition3.position, spawnBulletPosition3.rotation);
                    bulletObject4.GetComponent<Bullet>().Shoot(AimDir4, spawnBulletPosition4.position, spawnBulletPosition4.rotation);

                    // Stops each bullet from colliding with the shotgun's own collider.
                    Physics.IgnoreCollision(bulletObject1.GetComponent<Collider>(), gameObject.GetComponent<Collider>());
                    Physics.IgnoreCollision(bulletObject2.GetComponent<Collider>(), gameObject.GetComponent<Collider>());
                    Physics.IgnoreCollision(bulletObject3.GetComponent<Collider>(), gameObject.GetComponent<Collider>());
                    Physics.IgnoreCollision(bulletObject4.GetComponent<Collider>(), gameObject.GetComponent<Collider>());

                currentAmmo--;
                UpdateAmmoText();
       
                // For example, with maxAmmo 5 the fifth round drops currentAmmo to 0 and starts
                // Reload; during the reload, isReloading blocks further rounds.
                if (currentAmmo <= 0)
                {
                    StartCoroutine(Reload());
                }
            }
            else if (currentMagazine <= 0)
            {
                Debug.Log("No more magazine remains######");
            }
        }
    }

    private System.Collections.IEnumerator ShootCoroutine()
    {
        while (true)
        {
            // The first round fires at once, then one more every shootingInterval (0.5 s) until
            // the loop is stopped.
            Shoot();
            yield return new WaitForSeconds(shootingInterval);
        }
    }

    public override void Spawned()
    {
        // The labels are found by scene object name and start hidden.
        ammoText = GameObject.Find("ShotGunAmmoText").GetComponent<TMP_Text>();
        magazineText = GameObject.Find("ShotGunAmmoText").GetComponent<TMP_Text>();

        ammoText.enabled = false;
        magazineText.enabled = false;
    }

    // Reload coroutine
    private System.Collections.IEnumerator Reload()
    {
        isReloading = true;
        Debug.Log("Reloading...");
        yield return new WaitForSeconds(reloadTime);
        // A reload refills to maxAmmo and uses up one magazine. With currentMagazine 2 and maxAmmo
        // 5, the gun fires 5 rounds and reloads to 1 magazine, then fires 5 more and reloads to 0
        // magazines, after which Shoot only logs.
        currentAmmo = maxAmmo;
        currentMagazine--;
        UpdateAmmoText();
        isReloading = false;
        Debug.Log("Reload Completed");
    }

    public void ActivateAmmoText()
    {
        ammoText.enabled = true;
    }

    public void DeactivateAmmoText()
    {
        ammoText.enabled = false;
    }

    private void UpdateAmmoText()
    {
        if (ammoText != null)
        {
            // Shows, for example, "Ammo: 3 / 5, Magazine: 1 / 2".
            ammoText.text = "Ammo: " + currentAmmo.ToString() + " / " + maxAmmo.ToString() + ", Magazine: " + currentMagazine.ToString() + " / " + maxMagazine.ToString();
        }
    }

    public Vector3 AimDir1
    {
        get
        {
            // Unit vector from the spawn point toward its heading transform; the other three
            // properties do the same for their own pairs.
            return (bulletHeading1.position - spawnBulletPosition1.position).normalized;
        }
    }

    //Get the direction of your aim
    public Vector3 AimDir2
    {
        get
        {
            return (bulletHeading2.position - spawnBulletPosition2.position).normalized;
        }
    }

    public Vector3 AimDir3
    {
        get
        {
            return (bulletHeading3.position - spawnBulletPosition3.position).normalized;
        }
    }

    public Vector3 AimDir4
    {
        get
        {
            return (bulletHeading4.position - spawnBulletPosition4.position).normalized;
        }
    }
}
