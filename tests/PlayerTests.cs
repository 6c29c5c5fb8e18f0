/*
 * Exercises the player avatar in lobby and arena scenes. It covers how held keys fill the network
 * input struct and reach the avatar; walking, running and camera-relative turning of the ragdoll
 * body; the jump lockout; charged punches and their cooldown; damage from punches and pooled
 * bullets; health over time; faints and final death; safe and death zones; and the arm-copying
 * joints. Tests read private fields by reflection and compare rigidbody velocities and joint
 * targets after a set number of frames or seconds, so each expected number is tied to its step
 * count.
 */
using System.Reflection;
using Fusion;
using MoreMountains.Feedbacks;
using ThrowBuild;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// The avatar's physical body is the Rigidbody on its ragdoll object, not on the avatar itself.
    /// </summary>
    static Rigidbody BodyRb(PlayerAvatarScript a) => a.ragdollPlayer.GetComponent<Rigidbody>();

    [Fact]
    public void J17_Input()
    {
        Lobby();
        Do("down W", "down LeftShift", "down Space", "down Q", "down Mouse1", "down C", "frames 1");
        var data = NetworkManager.Instance.data;
        Assert.Equal(new Vector2(0, 1), data.moveDirection);
        Assert.True(data.isRunning && data.jump && data.leftPunch && data.isRightPicking && data.isDroppingRightWeapon);
        Assert.False(data.rightUse || data.leftParty);
        // The avatar keeps its own copy of the input in a private field named data, read here to
        // show the same values were handed over.
        var handed = (NetworkInputData)typeof(PlayerAvatarScript).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Me);
        Assert.Equal(data.moveDirection, handed.moveDirection);
        Assert.True(handed.leftPunch && handed.isRightPicking);
        // Releasing keys clears their flags; with W up the move vector returns to zero.
        Do("up Q", "up W", "frames 1");
        Assert.False(NetworkManager.Instance.data.leftPunch);
        Assert.Equal(Vector2.zero, NetworkManager.Instance.data.moveDirection);
    }

    [Fact]
    public void J17_ActionsKeepOnlyTheLiveAvatarsHandlers()
    {
        Arena();
        var jump = (UnityEngine.InputSystem.InputActionReference)typeof(InputValueManager)
            .GetField("jumpAction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Me.GetComponent<InputValueManager>());
        var started = (System.Delegate)typeof(UnityEngine.InputSystem.InputAction)
            .GetField("started", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(jump.action);
        // The jump action's started handlers must number exactly as many as the InputValueManager
        // instances alive, so no avatar adds a second one or leaves one behind.
        Assert.Equal(Object.FindObjectsOfType<InputValueManager>().Length, started.GetInvocationList().Length);
    }

    [Fact]
    public void J18_WalkAndRun()
    {
        Lobby();
        Do("down W", "frames 5");
        // Walking gives 7.5 on z after five frames; holding shift raises it to 10 and plays the
        // run feedback until release.
        Assert.Equal(7.5f, BodyRb(Me).velocity.z, 3);
        Assert.True(Me.IsWalking && Me.animator.GetBool("isWalking"));
        Do("down LeftShift", "frames 5");
        Assert.Equal(10f, BodyRb(Me).velocity.z, 3);
        Assert.True(Me.isRunning && Me.animator.GetBool("isRunning"));
        Assert.True(Get<MMFeedbacks>("RunFeedback").IsPlaying);
        Do("up LeftShift", "up W", "frames 1");
        Assert.False(Get<MMFeedbacks>("RunFeedback").IsPlaying);
        // Turning the camera 90 degrees about y turns the hip's target with it and tilts the
        // stomach joint by -25; after the wait, walking forward follows the camera along x.
        Do("call \"Main Camera\" eulerAngles 0 90 0", "frames 1");
        Assert.Equal(Quaternion.Euler(0, -270, 0), Me.hipJoint.targetRotation);
        Assert.Equal(Quaternion.Euler(-25, 0, 0), Me.stomachJoint.targetRotation);
        Do("wait 2", "down W", "frames 5");
        Assert.Equal(7.5f, BodyRb(Me).velocity.x, 3);
    }

    [Fact]
    public void J19_JumpAndLockout()
    {
        Lobby();
        Do("down Space", "frames 1", "up Space");
        Assert.Equal(12f, BodyRb(Me).velocity.y, 3);
        // Back on the ground at once: the lockout still holds for 0.5 s.
        Do("move Body -3 0.5 3", "call Body velocity 0 0 0", "frames 1", "down Space", "frames 1", "up Space");
        // The second press falls inside the lockout, so it gives no upward speed.
        Assert.True(BodyRb(Me).velocity.y <= 0);
        Do("wait 0.5", "down Space", "frames 1");
        Assert.Equal(12f, BodyRb(Me).velocity.y, 3);
    }

    [Fact]
    public void J20_PunchChargeAndCooldown()
    {
        Lobby();
        Do("down Q", "frames 1");
        Assert.True(Me.LeftHandUp && Me.animator.GetBool("leftHandUp"));
        // Momentum is read as hand velocity times mass and expected to be Lerp(50, 300, charge /
        // 3); a 1.5 s charge gives 50 + 250 * 0.5 = 175.
        Do("wait 1.5", "up Q", "frames 1");
        Assert.False(Me.LeftHandUp);
        Assert.Equal(Mathf.Lerp(50, 300, Me.LeftPunchChargeTime / 3), Me.leftHandRb.velocity.z * Me.leftHandRb.mass, 1);
        Assert.True(Get<Punch>("HandL").IsPunching);
        // A press right after the punch is ignored while the cooldown runs, and the punch itself
        // ends within 0.5 s.
        Do("press Q");
        Assert.False(Me.LeftHandUp);
        Do("wait 0.5");
        Assert.False(Get<Punch>("HandL").IsPunching);
        // A 3.5 s charge is past 3, and Mathf.Lerp clamps its factor, so momentum tops out at 300;
        // the punch stays level even with the camera pitched 40 degrees.
        Do("call \"Main Camera\" eulerAngles 40 0 0", "down Q", "wait 3.5", "up Q", "frames 1");
        Assert.Equal(300f, Me.leftHandRb.velocity.z * Me.leftHandRb.mass, 0);
        Assert.Equal(0f, Me.leftHandRb.velocity.y, 0);
    }

    [Fact]
    public void J21_Hits()
    {
        Lobby(true);
        // Player 2 stands just in front of the right hand; the punch carries the hand into it.
        Do("move \"[Player:1] Avatar\" 0 0 0", "move \"[Player:2] Avatar\" 0.5 0 0.75", "frames 5", "down E", "wait 3", "up E", "frames 3");
        // Damage lands one frame after these three. Health falls from 200 to 170, the target is
        // knocked forward faster than 7 on z, and the hit effect is gone within 1.1 s.
        Assert.Equal(200f, Other.health);
        Do("frames 1");
        Assert.Equal(170f, Other.health, 1);
        Assert.True(BodyRb(Other).velocity.z > 7);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Do("wait 1.1");
        Assert.Null(GameObject.Find("HitEffect(Clone)"));

        float before = Other.health;
        // A bullet taken from the pool and set on the target takes 20 health and is deactivated by
        // the hit.
        var bullet = PoolManager.Instance._pool.Get();
        bullet.transform.position = Other.ragdollPlayer.transform.position;
        Do("frames 1");
        Assert.Equal(before - 20, Other.health, 1);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void J21_Resting_HandDoesNoDamage()
    {
        Lobby(true);
        // Overlap without a punch leaves health at full.
        Do("move \"[Player:1] Avatar\" 0 0 0", "move \"[Player:2] Avatar\" 0.5 0 0.5", "frames 1");
        Assert.Equal(200f, Other.health);
    }

    [Fact]
    public void J22_Health()
    {
        Lobby();
        Me.Damage(10);
        Do("wait 1");
        // One second after the hit health reads 190.8, and the slider shows health as a fraction
        // of 200.
        Assert.Equal(190.8f, Me.health, 1);
        Assert.Equal(Me.health / 200f, Get<Slider>("Health_Slider").value, 3);
        Me.isInSafeZone = false;
        // Outside the safe zone the next second takes health from 190.8 to 188.6, a fall of 2.2.
        Do("wait 1");
        Assert.Equal(188.6f, Me.health, 1);
        Me.isInSafeZone = true;
        // R puts the body back at (0, 5, 0); G switches to ragdoll mode.
        Do("down R", "frames 1", "up R");
        Assert.Equal(new Vector3(0, 5, 0), Me.ragdollPlayer.transform.position);
        Do("press G");
        Assert.True(Me.RagdollMode);
    }

    [Fact]
    public void J22_FaintStunsDropsAndReleases()
    {
        Lobby();
        Me.leftObjectAttached = true;
        // Health below zero faints the avatar. The faint count reads 2 and is shown, the held item
        // is released and the hip spring drops to 0; recovery after 5 s restores 750 and full
        // health.
        Me.health = -1;
        Do("frames 1");
        Assert.Equal(2, Me.faintCount);
        Assert.Equal("2", Text("FaintCount_Text"));
        Assert.True(Me.RagdollMode);
        Assert.False(Me.leftObjectAttached);
        Assert.Equal(0f, Me.hipJoint.angularXDrive.positionSpring);
        Do("wait 5");
        Assert.False(Me.RagdollMode);
        Assert.Equal(200f, Me.health);
        Assert.Equal(750f, Me.hipJoint.angularXDrive.positionSpring);
    }

    [Fact]
    public void J22_LastFaintKills()
    {
        Lobby();
        var avatar = Me;
        // With one faint left, going below zero removes the player from the spawned list at once
        // and destroys the avatar between 4.9 and 5.1 s later. The == null check relies on Unity
        // reporting a destroyed component as null.
        avatar.faintCount = 1;
        avatar.health = -5;
        Do("frames 1");
        Assert.True(avatar.RagdollMode);
        Assert.Empty(NetworkManager.Instance._spawnedCharacters);
        Do("wait 4.9");
        Assert.True(avatar != null);
        Do("wait 0.2");
        Assert.True(avatar == null);
    }

    [Fact]
    public void J23_SafeZone()
    {
        Arena();
        Assert.True(Me.isInSafeZone);
        // At x 15 the avatar is outside the zone, while the other player, left in place, stays
        // inside.
        Do("move \"[Player:1] Avatar\" 15 0 0", "frames 1");
        Assert.False(Me.isInSafeZone);
        Assert.True(Other.isInSafeZone);
        Do("move \"[Player:1] Avatar\" 0 0 0", "frames 1");
        Assert.True(Me.isInSafeZone);
    }

    [Fact]
    public void J24_DeathZone()
    {
        Arena();
        var avatar = Other;
        // Dropping to y -20 acts like a final death: ragdoll, removal from the spawned list and
        // destruction after about 5 s.
        Do("move \"[Player:2] Avatar\" 0 -20 0", "frames 1");
        Assert.True(avatar.RagdollMode);
        Assert.False(NetworkManager.Instance._spawnedCharacters.ContainsKey(new PlayerRef(2)));
        Do("wait 5.1");
        Assert.True(avatar == null);
    }

    [Fact]
    public void J31_AimAndArms()
    {
        Lobby();
        // A kinematic bomb held at (0, 6, 20) turns aiming on, with the aim point at z 19.8.
        Do("call Bomb isKinematic true", "move Bomb 0 6 20", "frames 2");
        Assert.True(Me.isAimUpdate);
        Assert.Equal(19.8f, Me.AimPoint.z, 2);
        var copy = Get<CopyMotion>("HandR");
        // While copying, the right lower arm's joint target equals the animated local rotation,
        // and the left one takes its inverse.
        Me.lowerArmRAni.localRotation = Quaternion.Euler(10, 20, 30);
        Do("frames 1");
        Assert.True(copy.isCopying);
        Assert.Equal(Quaternion.Euler(10, 20, 30), Me.lowerArmRJoint.targetRotation);
        Assert.Equal(Quaternion.Inverse(Me.lowerArmLAni.localRotation), Me.lowerArmLJoint.targetRotation);
        // Holding an item in the right hand stops copying and spins only the right hand.
        Me.rightItemAttached = true;
        Do("frames 1");
        Assert.False(copy.isCopying);
        Assert.NotEqual(Vector3.zero, Me.rightHandRb.angularVelocity);
        Assert.Equal(Vector3.zero, Me.leftHandRb.angularVelocity);
        // Turning arm copying back on with the item dropped drives the right hand again.
        copy.Arm = true;
        copy.isCopying = true;
        Me.rightItemAttached = false;
        Me.rightHandRb.angularVelocity = Vector3.zero;
        Do("frames 1");
        Assert.NotEqual(Vector3.zero, Me.rightHandRb.angularVelocity);
        // A target 270 degrees round one way is reached 90 degrees round the other.
        copy.transform.rotation = Quaternion.identity;
        copy.target.rotation = Quaternion.Euler(0, 270, 0);
        Me.rightHandRb.angularVelocity = Vector3.zero;
        Do("frames 1");
        Assert.True(Me.rightHandRb.angularVelocity.y < 0);
    }
}
