/*
 * These tests drive a tutorial session by passing text commands to Do, then check which numbered
 * prompt canvases are showing, how the enemies act, and how the physics turns out. Each test
 * starts with Tutorial, then moves the avatar or the bomb, lets frames or seconds pass, and
 * asserts on the state that results. Canvas indices map to the object names "Canvas0" through
 * "Canvas10".
 */
using System.Linq;
using ThrowBuild;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Runs 30 frames after the call command, so the session is in place before any assertion runs.
    /// </summary>
    static void Tutorial() => Do("call NetworkRunnerHandler CreateGame Tutorial 4", "frames 30");
    static bool Showing(int canvas) => Shown("Canvas" + canvas);
    /// <summary>
    /// The z value is shifted by 0.3, so StepOn(0, 8) places the avatar at (0, 0, 7.7). The two
    /// frames after the move let the step register before the next check.
    /// </summary>
    static void StepOn(float x, float z) => Do($"move \"[Player:1] Avatar\" {x} 0 {z - 0.3f}", "frames 2");
    /// <summary>
    /// Parks the avatar at (-3, 0, -3), away from every point StepOn uses.
    /// </summary>
    static void StepOff() => Do("move \"[Player:1] Avatar\" -3 0 -3", "frames 2");
    /// <summary>
    /// Indices come back in ascending order, so assertions can compare exact arrays such as { 9, 10
    /// }.
    /// </summary>
    static int[] Shown() => Enumerable.Range(0, 11).Where(Showing).ToArray();

    [Fact]
    public void J52_Tutorial()
    {
        Tutorial();
        Assert.Empty(Shown());
        StepOn(8, 2);
        Assert.Equal(new[] { 0 }, Shown());
        StepOff(); Do("wait 4");
        StepOn(0, 8);
        Assert.Equal(new[] { 1 }, Shown());
        Do("wait 2");
        StepOn(0, 14);
        Assert.Equal(new[] { 2 }, Shown());
        Do("wait 4");
        Assert.Equal(new[] { 3 }, Shown());
        // Placing the bomb at (8, 0.25, 14) moves the expected set from { 3 } to { 5 }.
        Do("wait 2", "move Bomb 8 0.25 14", "frames 2");
        Assert.Equal(new[] { 5 }, Shown());
        Do("wait 2");
        StepOn(0, 20);
        Assert.Equal(new[] { 6 }, Shown());
        Do("wait 4");
        Assert.Equal(new[] { 7 }, Shown());
        Do("wait 2");
        StepOn(0, 26);
        Assert.Equal(new[] { 8 }, Shown());
        Do("wait 4");
        Assert.Equal(new[] { 9 }, Shown());
        Do("wait 1");
        StepOn(0, 32);
        // BombTester keeps its flag and shows prompt 9 again; the first showing was stopped on BombTester, so
        // this one runs its full 3 s.
        Assert.Equal(new[] { 9, 10 }, Shown());
        // At 2.5 s both prompts still show. After another 0.5 s and two frames, the active scene
        // must be build index 0.
        Do("wait 2.5");
        Assert.Equal(new[] { 9, 10 }, Shown());
        Do("wait 0.5", "frames 2");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J52_StepsOutOfOrder()
    {
        Tutorial();
        // Stepping on a later point first shows nothing, because steps only count in sequence.
        StepOn(0, 26);
        Assert.Empty(Shown());
        StepOn(0, 8);
        Do("wait 1");
        StepOn(0, 14);
        Assert.Equal(new[] { 2 }, Shown());
        StepOn(0, 8);
        Do("wait 3.2");
        // The first prompt's coroutine was stopped, so it does not hide the second showing early.
        Assert.Equal(new[] { 1, 2 }, Shown());
        Do("move Bomb 8 0.25 14", "frames 2", "wait 1");
        StepOn(0, 20);
        // The bomb is moved away and then back so the item step fires again while the hold step is
        // active.
        Do("move Bomb 0 0.25 -5", "frames 2", "move Bomb 8 0.25 14", "frames 2", "wait 3.2");
        // Likewise prompt 5, stopped on HoldTester when the item step began, shows again for its full 4 s.
        Assert.Equal(new[] { 5, 6 }, Shown());
        Do("wait 1");
        StepOn(0, 26);
        Do("wait 2");
        StepOn(0, 32);
        Do("wait 2.5");
        // Prompt 8's coroutine was stopped on BombTester, so prompt 9 never follows it.
        Assert.Equal(new[] { 10 }, Shown());
    }

    [Fact]
    public void J52_StunAlertAndJason()
    {
        Tutorial();
        Do("press G");
        // One press of G shows canvases 4, 6 and 7 together. After 4 s all three hide, and both
        // JasonPistol objects show.
        Assert.True(Showing(4) && Showing(6) && Showing(7));
        Do("wait 4");
        Assert.False(Showing(4) || Showing(6) || Showing(7));
        Assert.True(Shown("JasonPistol1") && Shown("JasonPistol2"));
        // A second press 1.1 s later shows canvas 4 again but not canvas 6.
        Do("wait 1.1", "press G");
        Assert.True(Showing(4));
        Assert.False(Showing(6));
    }

    [Fact]
    public void J48_Enemies()
    {
        Tutorial();
        var a = Get<EnemyA>("EnemyA");
        Do("move \"[Player:1] Avatar\" 17 0 14", "frames 2");
        Assert.NotNull(a.chaseTarget);
        Assert.True(a.canSeePlayer);
        Do("frames 1");
        var projectile = GameObject.Find("EnemyProjectile(Clone)");
        Assert.NotNull(projectile);
        // A velocity x below -30 means the shot heads toward the avatar at x = 17, on the lower-x
        // side of the enemy.
        Assert.True(projectile.GetComponent<Rigidbody>().velocity.x < -30);
        var seen = new System.Collections.Generic.HashSet<Projectile>(GameObject.FindObjectsOfType<Projectile>());
        // Seventy single frames gather every Projectile seen. Exactly two distinct shots must
        // appear.
        for (int i = 0; i < 70; i++)
        {
            Do("frames 1");
            seen.UnionWith(GameObject.FindObjectsOfType<Projectile>());
        }
        Assert.Equal(2, seen.Count);
        // Uses == so that Unity's destroyed-object equality applies. Assert.Null would not see a
        // destroyed object as null.
        Assert.True(projectile == null);
        // At x = 10 the target is kept but not seen. It is dropped after 3 more seconds, and 4 s
        // later the enemy is back at (22, 0.5, 14).
        Do("move \"[Player:1] Avatar\" 10 0 14", "wait 2");
        Assert.NotNull(a.chaseTarget);
        Assert.False(a.canSeePlayer);
        Do("wait 3");
        Assert.Null(a.chaseTarget);
        Do("wait 4");
        Assert.Equal(new Vector3(22, 0.5f, 14), a.transform.position);
        // After TakeDamage 100 the enemy still exists at 0.4 s and is gone by 0.6 s.
        Do("call EnemyA TakeDamage 100", "wait 0.4");
        Assert.True(a != null);
        Do("wait 0.2");
        Assert.True(a == null);
    }

    [Fact]
    public void J48_OutsideTheViewConeIsNotSeen()
    {
        Tutorial();
        var a = Get<EnemyA>("EnemyA");
        Do("move \"[Player:1] Avatar\" 26 0 14", "frames 2");
        Assert.Null(a.chaseTarget);
        // Neither (26, 0, 14) nor (22, 0, 18) sets a target, but (19, 0, 15) does.
        Do("move \"[Player:1] Avatar\" 22 0 18", "frames 2");
        Assert.Null(a.chaseTarget);
        Do("move \"[Player:1] Avatar\" 19 0 15", "frames 2");
        Assert.NotNull(a.chaseTarget);
    }

    [Fact]
    public void J48_PatrolRagdollProjectileAndCollision()
    {
        Tutorial();
        var b = Get<EnemyB>("EnemyB");
        Assert.Equal(3, b.patrolPoints.Count);
        var route = new System.Collections.Generic.List<Vector3> { b.agent.destination };
        // Over 480 frames each change of destination is recorded. The first four entries must run
        // through the three points and back to the start.
        for (int i = 0; i < 480; i++)
        {
            Do("frames 1");
            if (b.agent.destination != route.Last()) route.Add(b.agent.destination);
        }
        Assert.Equal(new[] { new Vector3(26, 0.5f, 26), new Vector3(22, 0.5f, 30), new Vector3(22, 0.5f, 26), new Vector3(26, 0.5f, 26) }, route.Take(4));

        var c = Get<EnemyA>("EnemyC");
        var body = Get<Rigidbody>("EnemyCBody");
        Do("move EnemyC 31 0.5 0", "frames 1");
        Assert.True(body.velocity.x > 0);
        Do("move EnemyC 40 0.5 0", "frames 1");
        // The 3 is the number of decimal places the comparison uses.
        Assert.Equal(body.position.x, c.transform.position.x, 3);
        c.enabled = false;
        c.agent.enabled = false;
        // With EnemyC and its agent disabled, EnemyC stays at (35, 0.5, 3). It then snaps to its
        // body's position once the bomb lands beside the body.
        Do("move EnemyCBody 30 0.5 3", "call EnemyCBody velocity 0 0 0", "move EnemyC 35 0.5 3", "frames 5");
        Assert.Equal(new Vector3(35, 0.5f, 3), c.transform.position);
        Do("move Bomb 30 0.5 3.5", "frames 1");
        Assert.Equal(body.position, c.transform.position);

        var ragdoll = Get<Rigidbody>("EnemyRagdoll");
        Do("move EnemyRagdoll 30 0.55 6", "call EnemyRagdoll velocity 0 0 0", "frames 1");
        // One frame after the ragdoll is placed at height 0.55, its upward speed must be above 9.
        Assert.True(ragdoll.velocity.y > 9);

        // A projectile spawned at (0, 0.6, 40) survives one frame but is destroyed within 1 s.
        var shot = Object.Instantiate(Get<EnemyA>("EnemyA").projectile, new Vector3(0, 0.6f, 40), Quaternion.identity);
        Do("frames 1");
        Assert.True(shot != null);
        Do("wait 1");
        Assert.True(shot == null);
    }
}
