/*
 * Abstract base for guns built on Weapon, holding projectile prefab, spawn point, speed, reload
 * time, ammo counters and their labels. Each subclass supplies Shoot and fireDuration and fills
 * the aiming properties through protected setters; Update is virtual and empty so subclasses can
 * override it.
 */
using Fusion;
using UnityEngine;
using TMPro;
public abstract class Gun : Weapon
{
    public GameObject bulletProjectile;
    public Transform spawnBulletPosition;
    public float bulletSpeed;
    public float reloadTime;
    public TMP_Text ammoText;
    public TMP_Text magazineText;

    public Vector3 mouseWorldPosition { get; protected set; }
    public Vector2 screenCenterPoint { get; protected set; }
    public Ray ray { get; protected set; }
    public virtual Vector3 aimDir { get; }
    public abstract float fireDuration { get; protected set; }

    public abstract void Shoot();
    protected virtual void Update()
    {
    }

    public virtual void ActivateAmmoText()
    {
        ammoText.enabled = true;
    }

    public virtual void DeactivateAmmoText()
    {
        ammoText.enabled = false;
    }

    public int maxMagazine;
    public int currentMagazine;

    public int maxAmmo;
    public int currentAmmo;

    public bool isAttached;
    public bool isReloading;
}
