/*
 * Drives the local avatar's hands through the host's commands to check picking up, dropping and
 * using the bomb, pistol and shotgun, the bullet pool, the highlight cube, gun sounds and the
 * weapon detecter. Each test builds its scene with Lobby or Ready, moves items next to a hand and
 * runs frames or seconds so physics contacts begin and the scripts react. As the asserts show,
 * Mouse1 is the right hand's pick and Mouse0 the left's, E the right hand's action and C the drop.
 * Results are read from avatar fields, the network input data, text labels and the log.
 */
using System.Linq;
using ThrowBuild;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class ItemTests : GameTest
{
    // The local avatar at the origin (right hand at about (0.5, 0.6, 0.3)), holding right pick.
    static void Ready(bool two = false)
    {
        Lobby(two);
        // Mouse1 is left down, so whatever reaches the right hand after this is picked as soon as
        // it touches.
        Do("move \"[Player:1] Avatar\" 0 0 0", "frames 1", "down Mouse1");
    }

    /// <summary>
    /// Puts the item about 0.2 in front of the right hand and runs two frames, so the contact
    /// begins and the held pick acts on it.
    /// </summary>
    static void Grab(string item) => Do($"move {item} 0.5 0.6 0.5", "frames 2");

    [Fact]
    public void J25_PickUpAndDropObject()
    {
        Ready();
        Grab("Bomb");
        Assert.True(Me.rightObjectAttached);
        Assert.Same(Me.rightHandRb, Get<FixedJoint>("Bomb").connectedBody);
        // Holding an object, the hand's button sets rightParty instead of rightPunch.
        Do("down E", "frames 1");
        Assert.True(NetworkManager.Instance.data.rightParty);
        Assert.False(NetworkManager.Instance.data.rightPunch);
        // Letting go of Mouse1 drops the bomb and removes its joint, after which E punches again.
        Do("up E", "up Mouse1", "frames 2");
        Assert.False(Me.rightObjectAttached);
        Assert.Null(Get<FixedJoint>("Bomb"));
        Do("down E", "frames 1");
        Assert.True(NetworkManager.Instance.data.rightPunch);
    }

    // Another collider leaving the hand does not end its contact with the object or weapon it touches.
    [Fact]
    public void J25_J27_ContactEndsOnlyWithThatThing()
    {
        Lobby();
        Do("move \"[Player:1] Avatar\" 0 0 0", "frames 1", "move Bomb 0.5 0.6 0.5", "frames 2");
        // The crate comes into the hand and is sent far off before the pick, so its contact ends
        // while the bomb's remains; the pick must still take the bomb.
        Do("move Crate 0.5 0.6 0.1", "frames 2", "move Crate 15 0.5 14", "frames 2", "down Mouse1", "frames 2");
        Assert.True(Me.rightObjectAttached);
        Do("up Mouse1", "frames 2", "move Bomb -6 0.2 0", "frames 2", "move Pistol 0.5 0.6 0.5", "frames 2");
        // Likewise the shotgun enters and leaves while the pistol lies at the hand, and the pick
        // still finds the pistol.
        Do("move ShotGun 0.5 0.6 0.3", "frames 2", "move ShotGun 8 0.6 0", "frames 2", "down Mouse1", "frames 2");
        Assert.True(Me.rightItemAttached);
    }

    [Fact]
    public void J26_Bomb()
    {
        Ready(true);
        // The other avatar stands 4 along x, within reach of the blast but farther from it than
        // the holder.
        Do("move \"[Player:2] Avatar\" 4 0 0");
        Grab("Bomb");
        var bomb = Get<Bomb>("Bomb");
        // The countdown runs about 3 seconds: at 2.9 nobody is hurt yet, and by 3.1 the blast has
        // hit both avatars and thrown the other's ragdoll towards +x.
        Do("press E", "wait 2.9");
        Assert.Equal(200f, Other.health, 0);
        Do("wait 0.2");
        Assert.True(Other.health < 200 && Other.health > 0);
        Assert.True(Me.health < Other.health);
        Assert.True(Other.ragdollPlayer.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Single(Log, l => l == "explosion successful");
        Assert.Equal(6, Log.Count(l => l == "bomb delay"));
        Assert.False(Me.rightObjectAttached);
        // After the blast the bomb is hidden and kinematic while its feedback plays, and a second
        // later it is destroyed.
        Assert.True(bomb.GetComponent<Rigidbody>().isKinematic);
        Assert.False(bomb.GetComponent<MeshRenderer>().enabled);
        Assert.True(bomb.explodeFeedback.IsPlaying);
        Do("wait 1");
        // Unity's == treats a destroyed object as null, which Assert.Null would not see because
        // the reference itself remains.
        Assert.True(bomb == null);
        // The hand's button punches again.
        Do("down E", "frames 1");
        Assert.True(NetworkManager.Instance.data.rightPunch);
    }

    [Fact]
    public void J26_SecondCountdownExplodesNoMore()
    {
        Ready(true);
        Do("move \"[Player:2] Avatar\" 4 0 0");
        Grab("Bomb");
        // Starting the countdown again a second in must not give a second blast: once the first
        // one has gone off, health never drops again.
        Do("press E", "wait 1", "call Bomb Party \"[Player:1] Avatar\" true", "wait 2.5");
        float after = Other.health;
        Do("wait 1");
        Assert.Single(Log, l => l == "explosion successful");
        Assert.True(Other.health >= after);
    }

    [Fact]
    public void J27_Weapons()
    {
        Ready();
        Grab("Pistol");
        var pistol = Get<Pistol>("Pistol");
        Assert.True(Me.rightItemAttached);
        // A weapon is parented to the hand's attach point and placed exactly on it.
        Assert.Same(Me.rightHandWeaponAttachPoint, pistol.transform.parent);
        Assert.Equal(Me.rightHandWeaponAttachPoint.position, pistol.transform.position);
        Assert.True(Get<TMP_Text>("RightHandPistolAmmoText").enabled);
        Assert.Equal("Ammo 30 / 30 Magazine 3", Text("RightHandPistolAmmoText"));
        // A hand that holds a weapon does not punch.
        Do("down E", "frames 2", "up E", "frames 1");
        Assert.False(Me.RightHandEmpty);
        Assert.DoesNotContain(Log, l => l.StartsWith("right : "));
        // Releasing and pressing Mouse1 again fires one shot; with the button let go, no further
        // shot follows over the next second.
        Do("up Mouse1", "frames 1", "down Mouse1", "frames 1");
        Assert.Equal(29, pistol.CurrentAmmo);
        Do("up Mouse1", "wait 1");
        Assert.Equal(29, pistol.CurrentAmmo);
        // C drops the weapon back under GrabbableObjects; because it still lies at the hand,
        // pressing Mouse1 picks it up again.
        Do("press C");
        Assert.False(Me.rightItemAttached);
        Assert.Equal("GrabbableObjects", pistol.transform.parent.name);
        Assert.False(Get<TMP_Text>("RightHandPistolAmmoText").enabled);
        Assert.Null(Get<FixedJoint>("Pistol"));
        Do("down Mouse1", "frames 1");
        Assert.True(Me.rightItemAttached);
    }

    [Fact]
    public void J27_WeaponHeldByOtherHandIsNotClaimed()
    {
        Lobby();
        Do("move \"[Player:1] Avatar\" 0 0 0", "frames 1", "down Mouse0");
        Do("move Pistol -0.5 0.6 0.5", "frames 2");
        Assert.True(Me.leftItemAttached);
        // The right hand is put inside the pistol, its joint taking it there, and picks too.
        var grip = Me.rightHandRb.GetComponent<FixedJoint>();
        Me.rightHandRb.position = Get<Pistol>("Pistol").transform.position;
        grip.connectedBody = grip.connectedBody;
        Do("down Mouse1", "frames 2");
        // The pistol is already in the left hand, so the right hand's detecter does not claim it.
        Assert.Null(Me.rightHandPickableItemDetecter.contactedWeapon);
        Assert.False(Me.rightItemAttached);
    }

    [Fact]
    public void J28_PistolReloadsAndRunsDry()
    {
        Ready();
        Grab("Pistol");
        var pistol = Get<Pistol>("Pistol");
        pistol.CurrentAmmo = 2;
        // With 2 rounds one press fires one; the button stays down, so a second round goes within
        // 0.2 s and the empty pistol then starts reloading.
        Do("up Mouse1", "frames 1", "down Mouse1", "frames 1");
        Assert.Equal(1, pistol.CurrentAmmo);
        Do("wait 0.2");
        Assert.Equal("Ammo 0 / 30 Magazine 3", Text("RightHandPistolAmmoText"));
        Do("wait 0.2");
        Assert.True(pistol.isReloading);
        Do("wait 2");
        Assert.Equal("Ammo 30 / 30 Magazine 2", Text("RightHandPistolAmmoText"));
        pistol.CurrentAmmo = 0;
        pistol.CurrentMagazine = 1;
        Do("wait 0.4");
        Assert.Equal("Ammo 0 / 30 Magazine 0", Text("RightHandPistolAmmoText"));
        Do("wait 0.4");
        Assert.Contains("No more magazine remains######", Log);
        Assert.Equal(0, pistol.CurrentAmmo);
    }

    [Fact]
    public void J28_BulletsFlyAlongTheMuzzle()
    {
        Ready();
        Grab("Pistol");
        Do("up Mouse1", "frames 1", "down Mouse1", "frames 2");
        var bullet = PoolManager.Instance.GetComponentsInChildren<Bullet>().Single();
        var rb = bullet.GetComponent<Rigidbody>();
        // The avatar faces +z, so the bullet leaves the muzzle at 35 along z and after two frames
        // is already beyond z = 1.3.
        Assert.Equal(35f, rb.velocity.z, 2);
        Assert.True(bullet.transform.position.z > 1.3f);
    }

    [Fact]
    public void J29_ShotGun()
    {
        Ready();
        Grab("ShotGun");
        var gun = Get<ShotGun>("ShotGun");
        Do("up Mouse1", "frames 1", "down Mouse1", "frames 1");
        // One press fires 4 bullets from the pool but spends only one shell, leaving 5 of 6.
        Assert.Equal(4, PoolManager.Instance.GetComponentsInChildren<Bullet>().Length);
        Assert.Equal("Ammo: 5 / 6, Magazine: 2 / 2", Text("ShotGunAmmoText"));
        // Holding the button for 2.6 s empties the gun and starts its reload, which is done 2 s
        // later with one magazine spent.
        Do("wait 2.6");
        Assert.Equal(0, gun.currentAmmo);
        Assert.True(gun.isReloading);
        Do("wait 2");
        Assert.Equal("Ammo: 6 / 6, Magazine: 1 / 2", Text("ShotGunAmmoText"));
        // With no magazine left the shotgun logs the message and keeps its 6 rounds.
        gun.currentMagazine = 0;
        Do("wait 0.5");
        Assert.Contains("No more magazine remains######", Log);
        Assert.Equal(6, gun.currentAmmo);
    }

    [Fact]
    public void J30_BulletPool()
    {
        Lobby();
        var pool = PoolManager.Instance;
        var bullets = pool.GetComponentsInChildren<Bullet>(true);
        // The pool makes 30 bullets up front, all inactive and waiting.
        Assert.Equal(30, bullets.Length);
        Assert.All(bullets, b => Assert.False(b.gameObject.activeSelf));
        Assert.Equal(30, pool._pool.CountInactive);
        var shot = pool._pool.Get();
        Assert.True(shot.gameObject.activeSelf);
        // A fired bullet moves at 35 along the given direction and goes back to the pool between
        // 6.9 and 7.1 s later.
        shot.Shoot(Vector3.up, new Vector3(0, 3, 0), Quaternion.identity);
        Assert.Equal(35f, shot.GetComponent<Rigidbody>().velocity.y);
        Do("wait 6.9");
        Assert.True(shot.gameObject.activeSelf);
        Do("wait 0.2");
        Assert.False(shot.gameObject.activeSelf);

        var extra = pool._pool.Get();
        // Taking 31 bullets while 30 wait empties the pool and creates one more; released in this
        // order, the first 30 refill it and the 31st, extra, is destroyed once 30 are back.
        var made = Enumerable.Range(0, 30).Select(_ => pool._pool.Get()).ToList();
        Assert.Equal(0, pool._pool.CountInactive);
        made.Add(extra);
        foreach (var b in made) pool._pool.Release(b);
        Do("frames 1");
        Assert.Equal(30, pool._pool.CountInactive);
        Assert.True(made.Last() == null);
    }

    [Fact]
    public void J45_Highlight()
    {
        Lobby();
        var highlight = Get<Highlight>("HighlightCube");
        var material = highlight.GetComponent<Renderer>().material;
        // Turning the highlight on enables the material's emission keyword with an orange emission
        // colour; turning it off clears the keyword.
        highlight.ToggleHighlight(true);
        Assert.True(material.IsKeywordEnabled("_EMISSION"));
        Assert.Equal(new Color(1, 0.5f, 0).ToString(), material.GetColor("_EmissionColor").ToString());
        Assert.Contains("keywords [_EMISSION]", Host.Get("HighlightCube.Renderer.material"));
        Do("call HighlightCube ToggleHighlight false");
        Assert.False(material.IsKeywordEnabled("_EMISSION"));
        Assert.Contains("keywords []", Host.Get("HighlightCube.Renderer.material"));
    }

    [Fact]
    public void J46_GunsPlaySoundOnUse()
    {
        Lobby();
        Do("call Gun2 Shoot Gun2", "call Gun3 Shoot Gun3");
        // Each gun plays its own clip at its own position, logged at volume 0.4.
        Assert.Contains("PlayClipAtPoint GunShot2 at (24.00, 0.50, -14.00) volume 0.40", Log);
        Assert.Contains("PlayClipAtPoint GunShot3 at (26.00, 0.50, -14.00) volume 0.40", Log);
    }

    [Fact]
    public void J47_WeaponDetecter()
    {
        Lobby();
        var detecter = Get<WeaponDetecter>("WeaponDetecter");
        // Touching Gun2 while not picking claims nothing.
        Do("move WeaponDetecter 24 0.5 -14", "frames 1");
        Assert.Null(detecter.contactedWeapon);
        // The detecter is moved away and back after isPickingWeapon is set, because a pair that
        // keeps touching gets no new enter message; the fresh contact then claims Gun2 and joints
        // it to the detecter's body.
        Do("move WeaponDetecter 30 0.5 -14", "frames 1", "call WeaponDetecter isPickingWeapon true", "move WeaponDetecter 24 0.5 -14", "frames 1");
        Assert.Equal("Gun2", detecter.contactedWeapon.name);
        Assert.Same(detecter.GetComponent<Rigidbody>(), Get<FixedJoint>("Gun2").connectedBody);
        // Touching Gun3 while Gun2 is held makes no second joint.
        Do("move WeaponDetecter 26 0.5 -14", "frames 1");
        Assert.Null(Get<FixedJoint>("Gun3"));
        // Detaching removes Gun2's joint and clears the contact.
        Do("call WeaponDetecter DettachWeapon Gun2", "frames 1");
        Assert.Null(Get<FixedJoint>("Gun2"));
        Assert.Null(detecter.contactedWeapon);
    }
}
