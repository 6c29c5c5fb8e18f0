/*
 * Checks the scene props in the lobby and the arena variants. These include a shrinking dust
 * storm, ice layers that drop block by block on a timer, a catapult, a bobbing trampoline, a lift
 * launcher with its button, a freezable child collider, a jointed lid, a steerable cannon, a
 * fading portal and a door animator. The rest are a look-at rig, a character that pushes crates,
 * the throw-build player with its cameras and a simple input reader. Private timers are set by
 * reflection to just short of a trigger point so that a few frames or seconds reach it. Expected
 * positions and speeds follow from each prop's rate over those steps.
 */
using System.Linq;
using System.Reflection;
using Cinemachine;
using FluffyExample;
using ThrowBuild;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Xunit;

public class PlaygroundTests : GameTest
{
    static Rigidbody Rb(string name) => Get<Rigidbody>(name);
    /// <summary>
    /// If the named non-public instance field does not exist, GetField returns null and the
    /// SetValue call throws.
    /// </summary>
    static void SetPrivate(object target, string field, float value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void J33_DustStorm()
    {
        Arena(2);
        var storm = Get<DustStormScript>("DustStorm");
        var shape = storm.dustStorm.shape;
        // Just short of 30 the scale holds at exactly 9, although (300 - 29.93) / 30 would be
        // slightly above 9.
        SetPrivate(storm, "time", 29.9f);
        Do("frames 1");
        Assert.Equal(9f, storm.transform.localScale.x);
        // The clock runs at twice real time.
        Do("wait 1");
        // The expectation assumes a clock of 31.93, two ahead after one second, so the scale is
        // (300 - 31.93) / 30 ≈ 8.94 on both x and z, and the particle shape spans 30 times that.
        Assert.Equal((300 - 31.93f) / 30, storm.transform.localScale.x, 2);
        Assert.Equal((300 - 31.93f) / 30, storm.transform.localScale.z, 2);
        Assert.Equal(new Vector3(storm.transform.localScale.x * 30, storm.transform.localScale.z * 30, 30), shape.scale);
        // Near 270 the scale is (300 - 269.93) / 30 ≈ 1.00 and no longer changes over five more
        // frames, leaving the shape about 30 across.
        SetPrivate(storm, "time", 269.9f);
        Do("frames 1");
        Assert.Equal((300 - 269.93f) / 30, storm.transform.localScale.x, 2);
        Do("frames 5");
        Assert.Equal((300 - 269.93f) / 30, storm.transform.localScale.x, 2);
        Assert.Equal(30f, shape.scale.x, 0);
    }

    [Fact]
    public void J34_Iceberg()
    {
        Arena(3);
        var iceberg = Get<IcebergScript>("Iceberg");
        // Layers are found by object name, and a block counts as falling once its Rigidbody is no
        // longer kinematic.
        Rigidbody[] Layer(string name) => GameObject.Find(name).GetComponentsInChildren<Rigidbody>();
        int Falling(string name) => Layer(name).Count(r => !r.isKinematic);
        // Timer 29.9 releases nothing within five frames and one block within seven, so the first
        // release sits just past 30.
        SetPrivate(iceberg, "timer", 29.9f);
        Do("frames 5");
        Assert.Equal(0, Falling("firstice"));
        Do("frames 2");
        Assert.Equal(1, Falling("firstice"));
        // It falls freely past the blocks beside it onto the ground.
        Do("frames 19");
        // The falling block comes to rest at y 0.5.
        Assert.Equal(0.5f, Layer("firstice").Single(r => !r.isKinematic).position.y, 3);
        // Later releases in the first layer come about 20 s apart: still one after 9.6 s, two
        // after another 10.2 s.
        Do("wait 9.6");
        Assert.Equal(1, Falling("firstice"));
        Do("wait 10.2");
        Assert.Equal(2, Falling("firstice"));
        Assert.Equal(0, Falling("secondice"));
        // Just short of 90 the second and third layers each release a block together; a further 60
        // s brings the first layer to four.
        SetPrivate(iceberg, "timer", 89.99f);
        Do("frames 2");
        Assert.Equal(1, Falling("secondice"));
        Assert.Equal(1, Falling("thirdice"));
        Do("wait 60");
        Assert.Equal(4, Falling("firstice"));
    }

    [Fact]
    public void J35_Catapult()
    {
        Lobby();
        Do("move Crate 15 1 10", "frames 1");
        var v = Rb("Crate").velocity;
        // One frame after the crate is moved onto the catapult, its speed is -500 / 60 ≈ -8.33 on
        // x and (800 - 9.81) / 60 ≈ 13.17 on y.
        Assert.Equal(-500f / 60, v.x, 2);
        Assert.Equal(800f / 60 - 9.81f / 60, v.y, 2);
    }

    [Fact]
    public void J36_Trampoline()
    {
        Lobby();
        var trampoline = Get<TrampolineBehaviour>("Trampoline");
        // The end point is fixed at (20, 1.25, 10), while the platform's height is 0.25 +
        // PingPong(time * 1.5, 1), so it stays between 0.25 and 1.25.
        Assert.Equal(new Vector3(20, 1.25f, 10), trampoline.endPosition);
        Do("frames 40");
        Assert.Equal(0.25f + Mathf.PingPong(Time.time * 1.5f, 1), trampoline.transform.position.y, 3);
        // The body the trampoline shoots is a child of the avatar, and both it and the left hand
        // are sent upward faster than 20.
        Do("move \"[Player:1] Avatar\" 19.5 0.2 9.7", "frames 1");
        Assert.Same(Me.transform, trampoline.playerBodyToBeShooted.transform.parent);
        Assert.True(Me.ragdollPlayer.GetComponent<Rigidbody>().velocity.y > 20);
        Assert.True(Me.leftHandRb.velocity.y > 20);
    }

    [Fact]
    public void J37_LauncherAndButton()
    {
        Lobby();
        var launcher = Get<LauncherScript>("Launcher");
        // Stepping near the button and walking off again leaves the launcher down at 0.5.
        Do("move \"[Player:1] Avatar\" 24.5 0 13.4", "frames 2", "move \"[Player:1] Avatar\" 30 0 30", "frames 2");
        Assert.Equal(0.5f, launcher.transform.position.y);
        // The script's own speed and height: 250 a second steps past 30 unless each step stops there.
        Do("call Launcher liftSpeed 250", "call Launcher maxHeight 30");
        // The hand presses the button with the mouse held as the Source lands on the launcher.
        Do("down Mouse0", "frames 1", "move \"[Player:1] Avatar\" 24.5 0 13.4", "move Source 25 1.5 10", "frames 1");
        // After the press the platform rises and the Source on it becomes the launcher's
        // rigidbody; the next frame adds more than 150 to its upward speed.
        Assert.True(launcher.transform.position.y > 0.5f);
        Assert.Same(Rb("Source"), launcher.rb);
        float v = Rb("Source").velocity.y;
        Do("frames 1");
        Assert.True(Rb("Source").velocity.y > v + 150);
        float top = 0;
        // Over twenty frames the platform peaks at exactly 30 and is back at 0.5 by the end.
        for (int i = 0; i < 20; i++)
        {
            Do("frames 1");
            top = Mathf.Max(top, launcher.transform.position.y);
        }
        Assert.Equal(30f, top);
        Assert.Equal(0.5f, launcher.transform.position.y);
        // Once the launcher is back and inactive, the Source gets no more pushes: only gravity.
        v = Rb("Source").velocity.y;
        Do("frames 10");
        Assert.Equal(0.5f, launcher.transform.position.y);
        Assert.True(Rb("Source").velocity.y < v);
    }

    [Fact]
    public void J38_ChildCollider()
    {
        Lobby();
        var body = Rb("ChildCollider");
        body.velocity = new Vector3(1, 2, 3);
        // FreezeAll both stops the body and sets that constraint; once the constraints are
        // cleared, the launcher shot sets the upward speed to 100.
        Do("call ChildCollider FreezeAll", "frames 5");
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
        body.constraints = RigidbodyConstraints.None;
        Do("call ChildCollider ShootedByLauncher");
        Assert.Equal(100f, body.velocity.y, 2);
    }

    [Fact]
    public void J39_Lid()
    {
        Lobby();
        // The lid hangs from the rim by a fixed joint and settles at height 1.1 within a second.
        Assert.Same(Rb("LidRim"), Get<FixedJoint>("Lid").connectedBody);
        Do("wait 1");
        Assert.Equal(1.1f, Get<Transform>("Lid").position.y, 3);
    }

    [Fact]
    public void J40_Cannon()
    {
        Lobby();
        var cannon = Get<CanonBehaviour>("Cannon");
        // Before the cannon is operated, the turning keys leave it untouched.
        Do("down A", "wait 1", "up A");
        Assert.Equal(Quaternion.identity, cannon.transform.rotation);
        Do("call Cannon CanonOperated true", "down A", "wait 1", "up A");
        // Yaw runs at 3 degrees a second: A for 1 s gives -3, read as 357, then D for 2 s ends at
        // +3.
        Assert.Equal(357f, cannon.transform.eulerAngles.y, 1);
        Do("down D", "wait 2", "up D");
        Assert.Equal(3f, cannon.transform.eulerAngles.y, 1);
        Do("down W", "wait 1", "up W");
        // The barrel pitches at 4 degrees a second: W for 1 s gives -4 (356), then S for 2 s ends
        // at +4; Z releases the cannon.
        Assert.Equal(356f, cannon.barrel.localRotation.eulerAngles.x, 1);
        Do("down S", "wait 2", "up S");
        Assert.Equal(4f, cannon.barrel.localRotation.eulerAngles.x, 1);
        Do("press Z");
        Assert.False(cannon.CanonOperated);
    }

    [Fact]
    public void J41_Portal()
    {
        Lobby();
        var player = Get<PortalPlayerBehaviour>("PortalPlayer");
        var material = player.GetComponent<Renderer>().material;
        // Entering the portal sets its exit by name. After 1 s the colour is half faded, and after
        // 2.1 s the object is inactive and parented to the exit.
        Do("move PortalPlayer 15 1 20.8", "frames 1");
        Assert.Equal("PortalExit", player.portalExitPosition.name);
        Do("wait 1");
        Assert.Equal(0.5f, material.color.a, 1);
        Do("wait 1.1");
        Assert.False(player.gameObject.activeSelf);
        Assert.Same(player.portalExitPosition, player.transform.parent);
    }

    [Fact]
    public void J42_TriggerAnimation()
    {
        Lobby();
        var animator = Get<Animator>("AnimatedDoor");
        // The door animator starts disabled; the trigger enables it and sets its Open flag.
        Assert.False(animator.enabled);
        Do("call AnimatedDoor SetTrigger");
        Assert.True(animator.enabled);
        Assert.True(animator.GetBool("Open"));
    }

    [Fact]
    public void J43_LookAtRig()
    {
        Lobby();
        var rig = Get<Rig>("LookAtRig");
        // T ramps the rig weight up over about a second, so after one frame it lies between 0.1
        // and 0.5; Y ramps it back to 0.
        Do("press T", "frames 1");
        Assert.InRange(rig.weight, 0.1f, 0.5f);
        Do("wait 1");
        Assert.Equal(1f, rig.weight, 2);
        Do("press Y", "wait 1");
        Assert.Equal(0f, rig.weight, 2);
    }

    [Fact]
    public void J44_RigidbodyPush()
    {
        Lobby();
        // A sideways move into the crate gives it 1.1 on x; moving straight down, or with pushing
        // turned off, gives it nothing.
        Do("call PushCharacter Move 0.5 0 0");
        Assert.Equal(new Vector3(1.1f, 0, 0), Rb("PushCrate").velocity);
        Rb("PushCrate").velocity = Vector3.zero;
        Do("move PushCharacter 31.2 2.4 20", "call PushCharacter Move 0 -0.5 0");
        Assert.Equal(Vector3.zero, Rb("PushCrate").velocity);
        Do("call PushCharacter canPush false", "move PushCharacter 30 1 20", "call PushCharacter Move 0.5 0 0");
        Assert.Equal(Vector3.zero, Rb("PushCrate").velocity);
    }

    [Fact]
    public void J49_ThrowBuildPlayer()
    {
        Lobby();
        // The throw player starts with no input authority: its camera is off and D does nothing.
        Assert.NotNull(GameObject.Find("[Player:None]"));
        Assert.False(Get<CinemachineVirtualCamera>("ThrowCamera").enabled);
        var body = Rb("ThrowBody");
        Do("down D", "wait 0.5");
        Assert.Equal(Vector3.zero, body.velocity);
        // With authority given to player 1 and the camera turned 90 degrees about y, W drives the
        // body along x at 5 and not along z, and it stops within ten frames of release.
        Do("up D", "call \"[Player:None]\" AssignInputAuthority 1", "call Camera eulerAngles 0 90 0", "down W", "wait 0.5");
        Assert.Equal(5f, body.velocity.x, 1);
        Assert.Equal(0f, body.velocity.z, 2);
        Do("up W", "frames 10");
        Assert.Equal(0f, body.velocity.magnitude, 2);
    }

    [Fact]
    public void J50_ShootCamera()
    {
        Lobby();
        var cam = Get<Transform>("ShootCam");
        Do("frames 10");
        // While off, the shoot camera sits at (40, 2, 20). Once switched on for 120 frames it
        // drops to height 1, faces the throw body within 5 degrees on the ground plane and stays
        // at a smaller z than it.
        Assert.Equal(new Vector3(40, 2, 20), cam.position);
        Do("call ShootCam ShootCamOn true", "frames 120");
        var target = Get<Transform>("ThrowBody").position;
        Assert.Equal(1f, cam.position.y, 3);
        Vector3 toTarget = target - cam.position;
        toTarget.y = 0;
        Assert.True(Vector3.Angle(new Vector3(cam.forward.x, 0, cam.forward.z), toTarget) < 5);
        Assert.True(cam.position.z < target.z);
    }

    [Fact]
    public void J51_SimpleInputs()
    {
        Lobby();
        var inputs = Get<SimpleCharacterAssetsInputs>("SimpleInputs");
        Do("down A", "down W", "down Space", "down LeftShift", "frames 1");
        // A with W gives (-1, 1); releasing A leaves (0, 1) while W is still held.
        Assert.Equal(new Vector2(-1, 1), inputs.move);
        Assert.True(inputs.jump && inputs.sprint);
        Do("up Space", "up LeftShift", "up A", "frames 1");
        Assert.False(inputs.jump || inputs.sprint);
        Assert.Equal(new Vector2(0, 1), inputs.move);
    }
}
