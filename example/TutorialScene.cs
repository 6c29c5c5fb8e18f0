// Scene 4, the tutorial (started as a host session on scene 4): the battle HUD and ground, canvases Canvas0 to
// Canvas10, floor pads carrying the testers along +z, TutorialStarter and StunAlert, Jason (a sparring avatar
// placed in the scene) with JasonBehaviour and its two pistols, EnemyA, EnemyB with its patrol points, a third
// enemy whose ragdoll body follows its agent, an EnemyRagdoll and a wall.
using Fusion;
using ThrowBuild;
using UnityEngine;
using UnityEngine.AI;
using static Build;

static partial class Scenes
{
    /// <summary>
    /// Builds the tutorial on top of Battle(false). Each tester pad is handed the tester before it,
    /// Jason gets his avatar parts and pistols, and three enemies, a loose ragdoll and a wall go to
    /// the right of the pads.
    /// </summary>
    static void Tutorial()
    {
        Battle(false);
        // Canvas i holds the prompt of step i, for i from 0 to 10. Some canvases are shared: 1
        // goes to MoveTester and JumpTester, 3 to JumpTester and HoldTester, and 6 and 7 to
        // ItemPickUpTester and JasonBehaviour.
        var canvases = new Canvas[11];
        for (int i = 0; i <= 10; i++)
        {
            canvases[i] = Obj("Canvas" + i).Add<Canvas>();
            Text("Prompt" + i, canvases[i].transform, "Tutorial step " + i);
        }

        T Pad<T>(string name, float x, float z) where T : NetworkBehaviour
        {
            // The pad is a 3 by 3 slab, 0.1 thick and centred at y 0.05, so its bottom rests on y
            // 0 and its top is at 0.1.
            var pad = Box(name, null, new Vector3(x, 0.05f, z), new Vector3(3, 0.1f, 3));
            pad.Add<NetworkObject>();
            return pad.Add<T>();
        }
        // Each tester is given the one before it (move, jump, hold, pick-up, bomb, ender), so a
        // tester must be made before the one that refers to it. The main line sits at x 0, six
        // units apart in z from 8 to 32, with HoldTester beside JumpTester at x 8.
        var starter = Pad<TutorialStarter>("TutorialStarter", 8, 2);
        starter.canvas0 = canvases[0];
        var move = Pad<MoveTester>("MoveTester", 0, 8);
        move.canvas1 = canvases[1];
        var jump = Pad<JumpTester>("JumpTester", 0, 14);
        jump.canvas1 = canvases[1]; jump.canvas2 = canvases[2]; jump.canvas3 = canvases[3]; jump.moveTester = move;
        var hold = Pad<HoldTester>("HoldTester", 8, 14);
        hold.canvas3 = canvases[3]; hold.canvas5 = canvases[5]; hold.jumpTester = jump;
        var pickUp = Pad<ItemPickUpTester>("ItemPickUpTester", 0, 20);
        pickUp.canvas6 = canvases[6]; pickUp.canvas7 = canvases[7]; pickUp.holdTester = hold;
        var bomb = Pad<BombTester>("BombTester", 0, 26);
        bomb.canvas8 = canvases[8]; bomb.canvas9 = canvases[9]; bomb.itemPickUpTester = pickUp;
        var ender = Pad<TutorialEnder>("TutorialEnder", 0, 32);
        ender.canvas10 = canvases[10]; ender.bombTester = bomb;
        Pad<StunAlert>("StunAlert", -8, 3).canvas4 = canvases[4];

        // Jason stands on the StunAlert pad, so it tracks him from the first step.
        var jason = Box("Jason", null, new Vector3(-8, 0.6f, 3), new Vector3(0.6f, 1, 0.4f), false, "Player");
        jason.Add<NetworkObject>();
        Body(jason);
        var jasonAvatar = jason.Add<PlayerAvatarScript>(a =>
        {
            a.ragdollPlayer = jason;
            a.animator = jason.Add<Animator>();
            a.hipJoint = jason.Add<ConfigurableJoint>();
            a.stomachJoint = jason.Add<ConfigurableJoint>();
        });
        // A GrabbableObjects object must already exist, because this method does not make one. If
        // it is missing, GameObject.Find gives null and reading .transform throws a
        // NullReferenceException.
        var grabbable = GameObject.Find("GrabbableObjects").transform;
        // The two pistols lie 4 units apart at z 10, one on each side of Jason's x of -8.
        var pistol1 = Pistol(grabbable, "JasonPistol1", new Vector3(-10, 0.6f, 10), false);
        var pistol2 = Pistol(grabbable, "JasonPistol2", new Vector3(-6, 0.6f, 10), false);
        var jasonBehaviour = Obj("JasonBehaviour");
        jasonBehaviour.Add<NetworkObject>();
        jasonBehaviour.Add<JasonBehaviour>(j =>
        {
            j.canvas6 = canvases[6]; j.canvas7 = canvases[7]; j.playerAvatarScript = jasonAvatar;
            j.pistol1 = pistol1; j.pistol2 = pistol2;
        });

        // The wall is put on GroundLayer, the bit that each enemy's whatIsGround mask holds. It
        // spans z 11 to 17 at x 16, between the pads and EnemyA.
        Box("Wall", null, new Vector3(16, 1, 14), new Vector3(1, 2, 6), false, "Wall").layer = GroundLayer;
        // A yaw of -90 turns the forward axis from +z to -x, so EnemyA at x 22 faces the wall and,
        // past it, the pads at z 14.
        var enemyA = Enemy<EnemyA>("EnemyA", new Vector3(22, 0.5f, 14), -90);
        var enemyB = Enemy<EnemyB>("EnemyB", new Vector3(22, 0.5f, 26), 0);
        enemyB.sightRange = 3;
        // The list starts empty, and the points are only made as children of PatrolPoints. With
        // i%2 and i/2 they land at (22, 26), (26, 26) and (22, 30) in x and z.
        enemyB.patrolPoints = new System.Collections.Generic.List<Vector3>();
        enemyB.patrolPointsParent = Obj("PatrolPoints");
        for (int i = 0; i < 3; i++) Obj("PatrolPoint" + i, enemyB.patrolPointsParent.transform, new Vector3(22 + 4 * (i % 2), 0.5f, 26 + 4 * (i / 2)));
        // EnemyC is an EnemyA with sightRange 0. Its separate body box, at the same spot, becomes
        // its ragdoll Rigidbody, and through EnemyCollision it carries the agent that Enemy
        // assigned.
        var enemyC = Enemy<EnemyA>("EnemyC", new Vector3(30, 0.5f, 0), 0);
        enemyC.sightRange = 0;
        var enemyCBody = Box("EnemyCBody", null, new Vector3(30, 0.5f, 0), new Vector3(0.6f, 1, 0.6f));
        enemyC.isRagdoll = true;
        enemyC._ragdollRb = Body(enemyCBody);
        enemyCBody.Add<EnemyCollision>(c => c.agent = enemyC.agent);

        var ragdoll = Box("EnemyRagdoll", null, new Vector3(30, 3, 6), new Vector3(1.2f, 1.2f, 1.2f), true);
        var ragdollRb = Body(ragdoll);
        Box("RagdollLimb", ragdoll.transform, Vector3.zero, Vector3.one);
        Box("RagdollArm", ragdoll.transform, new Vector3(0.3f, 0, 0), new Vector3(0.5f, 0.5f, 0.5f));
        ragdoll.Add<NetworkObject>();
        ragdoll.Add<EnemyRagdoll>(r => r._ragdollRb = ragdollRb);
    }

    /// <summary>
    /// Makes a networked enemy with a NavMeshAgent and shared defaults: sight 10, attack 5,
    /// stop-and-attack 3, angle 90 and health 100. Callers change fields on the returned component
    /// afterwards, as EnemyB and EnemyC do.
    /// </summary>
    static T Enemy<T>(string name, Vector3 position, float yaw) where T : Enemy
    {
        var g = Obj(name, null, position);
        g.transform.rotation = Quaternion.Euler(0, yaw, 0);
        g.Add<NetworkObject>();
        var agent = g.Add<NavMeshAgent>();
        return g.Add<T>(e =>
        {
            e.agent = agent;
            // A layer index n becomes a mask with only bit n set; for example, layer 10 gives
            // 1024.
            e.whatIsGround = 1 << GroundLayer;
            e.whatIsPlayer = 1 << PlayerLayer;
            e.sightRange = 10; e.attackRange = 5; e.stopAndAttackRange = 3; e.angle = 90;
            e.timeBetweenAttacks = 1; e.timeToResetChase = 2; e.health = 100;
            // The attack point is a child placed one unit ahead and 0.5 up in local space, so it
            // turns with the enemy's yaw.
            e.attackPoint = Obj("AttackPoint", g.transform, new Vector3(0, 0.5f, 1)).transform;
            // Scenes.Register calls Prefabs.Make before it registers any scene, so Projectile is
            // already set when a scene is built.
            e.projectile = Prefabs.Projectile;
        });
    }
}
