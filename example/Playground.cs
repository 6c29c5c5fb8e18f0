// The battle lobby's playground, away from the spawn points: Highlight, Gun2 and Gun3 with PlaySoundOnUse on
// their onUse, a WeaponDetecter; the catapult, trampoline, launcher with its button and a Source body, a
// ChildColliderScript body, a lid, a cannon, a portal with its exit and a portal player, a TriggerAnimation, a
// look-at rig, a character controller with BasicRigidBodyPush, the ThrowBuild player with the "Camera" object,
// a ShootCamFollow camera and SimpleCharacterAssetsInputs.
using Cinemachine;
using FluffyExample;
using Fusion;
using ThrowBuild;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Events;
using static Build;

static partial class Scenes
{
    static void Playground()
    {
        var highlight = Box("HighlightCube", null, new Vector3(20, 0.5f, -10), Vector3.one);
        highlight.Add<NetworkObject>();
        Material(highlight, "CubeMaterial");
        var h = highlight.Add<Highlight>(x => Set(x, "renderers", new System.Collections.Generic.List<Renderer> { highlight.GetComponent<Renderer>() }));
        Set(h, "color", new Color(1, 0.5f, 0));

        for (int i = 2; i <= 3; i++)
        {
            var gun = Box("Gun" + i, null, new Vector3(20 + 2 * i, 0.5f, -14), new Vector3(0.4f, 0.4f, 0.8f), true, "Weapon");
            gun.Add<NetworkObject>();
            Body(gun, true);
            var sound = gun.Add<PlaySoundOnUse>(p => Set(p, "clip", new AudioClip("GunShot" + i)));
            var onUse = new UnityEvent();
            onUse.AddListener(sound.PlayClip);
            if (i == 2) Set(gun.Add<Gun2>(), "onUse", onUse);
            else Set(gun.Add<Gun3>(), "onUse", onUse);
        }

        var detecter = Box("WeaponDetecter", null, new Vector3(30, 0.5f, -14), new Vector3(0.5f, 0.5f, 0.5f), true);
        Body(detecter, true);
        detecter.Add<WeaponDetecter>();

        Box("Catapult", null, new Vector3(15, 1, 10), new Vector3(2, 2, 2), true).Add<CatapultScript>();
        Body(Box("Crate", null, new Vector3(15, 0.5f, 14), Vector3.one));
        Box("Trampoline", null, new Vector3(20, 0.25f, 10), new Vector3(2, 0.5f, 2)).Add<TrampolineBehaviour>();
        var button = Box("Button", null, new Vector3(25, 0.5f, 14), Vector3.one).Add<ButtonScript>();
        var launcher = Box("Launcher", null, new Vector3(25, 0.5f, 10), new Vector3(2, 1, 2));
        launcher.Add<LauncherScript>(l => { l.liftSpeed = 10; l.maxHeight = 5; });
        button.launcher = launcher;
        Body(Box("Source", null, new Vector3(28, 0.5f, 14), Vector3.one, false, "Source"));
        var childCollider = Box("ChildCollider", null, new Vector3(30, 0.5f, 10), Vector3.one);
        Body(childCollider).mass = 100;
        childCollider.Add<ChildColliderScript>();
        Body(Box("LidRim", null, new Vector3(35, 0.5f, 10), new Vector3(1, 1, 1)), true);
        var lid = Box("Lid", null, new Vector3(35, 1.1f, 10), new Vector3(1, 0.2f, 1));
        Body(lid);
        lid.Add<FixedJoint>();
        lid.Add<NetworkObject>();
        lid.Add<LidBehaviour>(b => b.aroundLid = GameObject.Find("LidRim"));
        var cannon = Obj("Cannon", null, new Vector3(40, 0.5f, 10));
        cannon.Add<NetworkObject>();
        cannon.Add<CanonBehaviour>();
        Obj("Barrel", cannon.transform, new Vector3(0, 0.5f, 0.5f));

        var portals = Obj("PortalPair", null, new Vector3(15, 0, 20)).transform;
        Box("Portal", portals, new Vector3(0, 1, 0), new Vector3(1, 2, 1)).Add<NetworkObject>().gameObject.Add<PortalScript>();
        Obj("PortalExit", portals, new Vector3(10, 0, 0));
        var portalPlayer = Box("PortalPlayer", null, new Vector3(15, 0.5f, 24), Vector3.one, false, "Player");
        Body(portalPlayer);
        Material(portalPlayer, "PortalPlayerMaterial");
        portalPlayer.Add<NetworkObject>();
        portalPlayer.Add<PortalPlayerBehaviour>();

        var door = Obj("AnimatedDoor", null, new Vector3(20, 0, 20));
        door.Add<NetworkObject>();
        var doorAnimator = door.Add<Animator>(a => a.enabled = false);
        door.Add<TriggerAnimation>(t => { Set(t, "animator", doorAnimator); Set(t, "triggerName", "Open"); });
        var rig = Obj("LookAtRig", null, new Vector3(25, 0, 20));
        rig.Add<Rig>(r => r.weight = 0);
        rig.Add<LookAtObjectAnimationRigging>();

        var character = Obj("PushCharacter", null, new Vector3(30, 1, 20));
        character.Add<CharacterController>();
        character.Add<BasicRigidBodyPush>(p => { p.canPush = true; p.pushLayers = 1; });
        Body(Box("PushCrate", null, new Vector3(31.2f, 0.5f, 20), Vector3.one));

        Obj("Camera", null, new Vector3(35, 3, 14));
        var throwPlayer = Obj("ThrowPlayer", null, new Vector3(35, 0, 20));
        throwPlayer.Add<NetworkObject>();
        var throwBody = Box("ThrowBody", throwPlayer.transform, new Vector3(0, 0.5f, 0), Vector3.one);
        Body(throwBody);
        Set(throwPlayer.Add<PlayerBehavior>(), "ragdollPlayer", throwBody);
        Obj("ThrowCamera", throwPlayer.transform, new Vector3(0, 3, -5)).Add<CinemachineVirtualCamera>();
        var shootCam = Obj("ShootCam", null, new Vector3(40, 2, 20));
        shootCam.Add<NetworkObject>();
        shootCam.Add<ShootCamFollow>(c => c.target = throwBody.transform);
        Obj("SimpleInputs", null, new Vector3(45, 0, 20)).Add<SimpleCharacterAssetsInputs>();
    }
}
