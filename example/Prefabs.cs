// The prefabs the runner spawns and the scripts instantiate: the player controller (PlayerScript, follow
// camera, 11 avatar refs), the avatar (ragdoll body and hands with their joints, detectors and effects, its
// input actions bound to keys), the bullet, the hit effect, the enemy projectile and the server list entry.
using Cinemachine;
using Fusion;
using Fusion.Addons.Physics;
using MoreMountains.Feedbacks;
using ThrowBuild;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Build;

static class Prefabs
{
    public static NetworkPrefabRef Controller, Bullet;
    public static GameObject HitEffect, Projectile, SessionItem;

    public static void Make()
    {
        HitEffect = Engine.Prefab(() => Obj("HitEffect"));
        Projectile = Engine.Prefab(() =>
        {
            var g = Obj("EnemyProjectile");
            Body(g);
            g.Add<SphereCollider>(c => c.radius = 0.2f);
            g.Add<Projectile>();
            return g;
        });
        SessionItem = Engine.Prefab(() =>
        {
            var g = Obj("SessionItem");
            g.Add<Button>();
            Text("SessionName", g.transform);
            Text("PlayerCount", g.transform);
            return g;
        });
        var actions = Actions();
        var avatars = new System.Collections.Generic.List<NetworkPrefabRef>();
        for (int i = 1; i <= 11; i++) avatars.Add(NetworkPrefabRef.FromPrefab(Engine.Prefab(() => Avatar("Avatar" + i, actions))));
        Controller = NetworkPrefabRef.FromPrefab(Engine.Prefab(() =>
        {
            var root = Obj("PlayerController");
            root.Add<NetworkObject>();
            Set(root.Add<PlayerScript>(), "_playerAvatarPrefabs", avatars);
            Obj("FollowCamera", root.transform, new Vector3(0, 3, -6)).Add<CinemachineVirtualCamera>();
            return root;
        }));
        Bullet = NetworkPrefabRef.FromPrefab(Engine.Prefab(() =>
        {
            var g = Obj("Bullet", null, default, "Bullet");
            g.Add<NetworkObject>();
            Body(g, false, false);
            g.Add<SphereCollider>(c => c.radius = 0.1f);
            g.Add<NetworkRigidbody3D>();
            g.Add<global::Bullet>();
            return g;
        }));
    }

    // The avatar's input actions, shared by every avatar: WASD move, LeftShift run, Space jump, Q/E left/right
    // punch and party, Mouse0/Mouse1 left/right pick up and use, Z/C left/right drop.
    static InputActionReference[] Actions()
    {
        InputActionReference Key(string name, KeyCode key) => InputActionReference.Create(new InputAction(name, key));
        return new[]
        {
            Key("RightPickUp", KeyCode.Mouse1), Key("LeftPickUp", KeyCode.Mouse0),
            Key("RightWeaponDrop", KeyCode.C), Key("LeftWeaponDrop", KeyCode.Z),
            Key("RightParty", KeyCode.E), Key("LeftParty", KeyCode.Q),
            Key("RightUse", KeyCode.Mouse1), Key("LeftUse", KeyCode.Mouse0),
            InputActionReference.Create(new InputAction("Move", KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D)),
            Key("Run", KeyCode.LeftShift), Key("LeftPunch", KeyCode.Q), Key("RightPunch", KeyCode.E), Key("Jump", KeyCode.Space),
        };
    }

    static readonly string[] ActionFields =
    {
        "rightPickUpAction", "leftPickUpAction", "rightWeaponDropAction", "leftWeaponDropAction", "rightPartyAction", "leftPartyAction",
        "rightUseAction", "leftUseAction", "moveAction", "runAction", "leftPunchAction", "rightPunchAction", "jumpAction",
    };

    static GameObject Avatar(string name, InputActionReference[] actions)
    {
        var root = Obj(name, null, default, "Player");
        root.layer = PlayerLayer;
        root.Add<NetworkObject>();
        var animator = root.Add<Animator>();
        var avatar = root.Add<PlayerAvatarScript>();
        var input = root.Add<InputValueManager>(m => m.playerAvatarScript = avatar);
        for (int i = 0; i < actions.Length; i++) Set(input, ActionFields[i], actions[i]);

        var body = Box("Body", root.transform, new Vector3(0, 1, 0), new Vector3(0.6f, 1f, 0.4f), false, "Player");
        body.layer = PlayerLayer;
        var bodyRb = Body(body);
        avatar.hipJoint = body.Add<ConfigurableJoint>();
        avatar.stomachJoint = body.Add<ConfigurableJoint>();
        body.Add<NetworkTransform>();
        body.Add<ImpulseCheck>();
        root.Add<RagdollBalance>(b => b._RB = bodyRb);

        var animation = Obj("Animation", root.transform).transform;
        var detectors = new PickableItemDetecter[2];
        for (int side = 0; side < 2; side++)
        {
            bool right = side == 0;
            string s = right ? "R" : "L";
            var bone = Obj("LowerArm" + s + "_Ani", animation).transform;
            var hand = Box("Hand" + s, root.transform, new Vector3(right ? 0.5f : -0.5f, 1.1f, 0.3f), new Vector3(0.2f, 0.2f, 0.2f), false, "Hand");
            hand.layer = PlayerLayer;
            var handRb = Body(hand);
            handRb.mass = 0.1f; // a tenth of the body's, as a ragdoll's hand
            hand.Add<FixedJoint>(j => j.connectedBody = bodyRb);
            var joint = hand.Add<ConfigurableJoint>();
            hand.Add<Punch>(p => p.isRight = right);
            var attach = Obj("WeaponAttachPoint" + s, hand.transform, new Vector3(0, 0, 0.2f)).transform;
            var copy = hand.Add<CopyMotion>(c => { c.target = bone; c.mirror = !right; });
            hand.Add<ArmAimController>(a => { a.playerAvatarScript = avatar; a.copyMotion = copy; a.isRightArm = right; });
            var detector = hand.Add<PickableItemDetecter>(d =>
            {
                d.isRightHand = right; d.weaponAttachRb = handRb; d.handWeaponAttachPoint = attach;
                d.inputValueManager = input; d.playerAvatarScript = avatar;
            });
            detectors[side] = detector;
            if (right)
            {
                avatar.lowerArmRJoint = joint; avatar.rightHandWeaponAttachPoint = attach; avatar.rightHandRb = handRb;
                avatar.lowerArmRAni = bone; avatar.rightHandPickableItemDetecter = detector;
            }
            else
            {
                avatar.lowerArmLJoint = joint; avatar.leftHandWeaponAttachPoint = attach; avatar.leftHandRb = handRb;
                avatar.lowerArmLAni = bone; avatar.leftHandPickableItemDetecter = detector;
            }
        }
        foreach (var d in detectors)
        {
            d.rightHandPickableItemDetecter = detectors[0];
            d.leftHandPickableItemDetecter = detectors[1];
        }

        avatar.ragdollPlayer = body;
        avatar.animator = animator;
        avatar.animationTransform = animation;
        avatar.hitEffectPrefab = HitEffect;
        avatar.runFeedback = Obj("RunFeedback", root.transform).Add<MMFeedbacks>();
        avatar.stunFeedback = Obj("StunFeedback", root.transform).Add<MMFeedbacks>();
        return root;
    }
}
