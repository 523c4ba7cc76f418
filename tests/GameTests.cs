/*
 * Drives the game headlessly under xUnit: each test builds a scene with Load, runs frames with
 * keys held through Application.RunFrame, and reads state back through GameObject.Find and the
 * scripts' public fields. The engine stub keeps objects, scheduled invokes, input and the frame
 * count in static fields, so parallel runs are disabled and every test begins by loading a fresh
 * scene. Frame counts in the asserts follow the fixed Time.deltaTime of 0.02 s.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The same keys are held in every frame, so GetKeyDown is true only in the first of them.
    /// </summary>
    static void Frames(int count, params KeyCode[] keys) { for (int i = 0; i < count; i++) Application.RunFrame(keys); }
    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static CharacterSwitcher Switcher => Get<CharacterSwitcher>("CharacterSwitcher");
    static float Charge => Get<Image>("ChargeBar").fillAmount;
    static Collider Worker => Get<Collider>("Worker");
    static void Hit(string name, float speed) => Find(name).SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, speed, 0) });
    static void Lift(float y) => Find("Worker").transform.position = new Vector3(0, y, 0);

    /// <summary>
    /// Two frames are run. The first still updates whatever scene the previous test left and builds
    /// the new scene at its end; the second gives the new objects Awake, Start, FixedUpdate and
    /// Update.
    /// </summary>
    static void Load(int scene)
    {
        Program.Scenes();
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    [Fact]
    public void MenuStartsTheGameAndBothQuitButtonsQuit()
    {
        Load(0);
        Find("MainMenu").SendMessage("ChangeScene");
        Frames(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Switcher.stage == 1 && Switcher.workerInput.isActive);
        int quits = 0;
        // The handler is removed at the end so that quits in later tests do not reach this
        // counter.
        Action quit = () => quits++;
        Application.quitting += quit;
        Find("UI").SendMessage("QuitGame");
        // Reloading the menu between the two quits lets the UI's QuitGame and the menu's QuitGame
        // each be counted once.
        Load(0);
        Find("MainMenu").SendMessage("QuitGame");
        Application.quitting -= quit;
        Assert.Equal(2, quits);
    }

    [Fact]
    public void HeldSpaceChargesAndReleaseJumps()
    {
        Load(1);
        Frames(30, KeyCode.Space);
        // 30 frames of Space give 0.6, which is 0.02 per frame. After 60 frames the bar reads
        // exactly 1, so the charge stops at full.
        Assert.Equal(0.6f, Charge, 3);
        Assert.False(Get<PlayerController>("Executive").jumpIsCharging);
        Frames(30, KeyCode.Space);
        Assert.Equal(1f, Charge);
        // Releasing Space while Right is held jumps at full charge, giving 10 up and 10 along the
        // walk.
        Frames(1, KeyCode.RightArrow);
        Assert.Equal(new Vector3(10, 10, 0), Get<Rigidbody>("Worker").linearVelocity);
        Assert.True(Get<AudioSource>("WorkerJump").isPlaying);
        Assert.NotNull(Find("FeetCloud(Clone)"));
        // Once lifted off the floor, the Worker does not charge, so held Space leaves the bar at
        // 0.
        Lift(4);
        Frames(5, KeyCode.Space);
        Assert.Equal(0f, Charge);
    }

    [Fact]
    public void ArrowsWalkUnlessCharging()
    {
        Load(1);
        var body = Get<Rigidbody>("Worker");
        Frames(2, KeyCode.RightArrow);
        Assert.Equal(10f, body.linearVelocity.x);
        Frames(1, KeyCode.Space, KeyCode.RightArrow);
        // Velocity is zeroed during the charge, so the check below shows the arrows no longer set
        // it.
        body.linearVelocity = new Vector3(0, 0, 0);
        Frames(3, KeyCode.Space, KeyCode.RightArrow);
        Assert.Equal(0f, body.linearVelocity.x);
    }

    [Fact]
    public void LandingSpawnsACloudAndOnlyAHardHitPlaysTheSound()
    {
        Load(1);
        Lift(4);
        Frames(1);
        // The Worker spends one frame at y 4 and so is airborne. Back at 0, the cloud appears only
        // after the next frame sees the landing.
        Lift(0);
        Assert.Null(Find("FeetCloud(Clone)"));
        Frames(1);
        Assert.NotNull(Find("FeetCloud(Clone)"));
        Hit("Worker", 15);
        // A hit of 15 up is too soft for the landing sound, and 16 is enough.
        Assert.False(Get<AudioSource>("WorkerLand").isPlaying);
        Hit("Worker", 16);
        Assert.True(Get<AudioSource>("WorkerLand").isPlaying);
    }

    [Fact]
    public void GroundCheckOnFloorInAirAndOnASteepSlope()
    {
        Load(1);
        var ground = Get<GroundCheck>("Worker");
        Assert.True(ground.isGrounded && ground.canJump);
        Lift(4);
        Frames(1);
        Assert.False(ground.isGrounded || ground.canJump);
        var slope = new GameObject("Slope").AddComponent<Collider>();
        slope.size = new Vector3(4, 1, 1);
        slope.transform.position = new Vector3(0, 3, 0);
        // The rotation (0, 0, 0.5, 0.866) tilts the box 60 degrees about z. That is steeper than
        // the 45 degree limit, so the Worker at y 4 is grounded but cannot jump.
        slope.transform.rotation = new Quaternion(0, 0, 0.5f, 0.866f);
        Frames(1);
        Assert.True(ground.isGrounded && !ground.canJump);
    }

    [Fact]
    public void HeadSquatsWhileChargingAndBodyFacesTheWalk()
    {
        Load(1);
        Frames(1, KeyCode.Space);
        // The head sits at 0.7 in a charging frame and returns to 1 in the frame after release.
        Assert.Equal(0.7f, Find("WorkerHead").transform.position.y, 3);
        Frames(1);
        Assert.Equal(1f, Find("WorkerHead").transform.position.y, 3);
        Frames(10, KeyCode.RightArrow);
        Assert.True((Find("WorkerBody").transform.rotation * new Vector3(0, 0, 1)).x < 0);
        Frames(10, KeyCode.LeftArrow);
        Assert.True((Find("WorkerBody").transform.rotation * new Vector3(0, 0, 1)).x > 0);
    }

    [Fact]
    public void FirstBubbleHidesAndOnlyThePlayerOrPMovesOnAStage()
    {
        Load(1);
        // The first bubble hides on the 400th frame after Load, which is 8 s at 0.02 s per frame.
        Frames(399);
        Assert.True(Switcher.speechBubble1.activeSelf);
        Frames(1);
        Assert.False(Switcher.speechBubble1.activeSelf);
        // The wall's collider is not a player, so the stage stays at 1.
        Find("Switch1").SendMessage("OnTriggerEnter", Get<Collider>("Wall"));
        Assert.Equal(1, Switcher.stage);
        Find("Switch1").SendMessage("OnTriggerEnter", Worker);
        Assert.True(Switcher.stage == 2 && Switcher.workerInput.isKneeling && Switcher.executiveInput.isActive);
        Assert.True(Switcher.speechBubble2.activeSelf);
        Assert.Null(Find("Switch1"));
        // P alone moves the stage on, here from 2 to 3.
        Frames(1, KeyCode.P);
        Assert.Equal(3, Switcher.stage);
    }

    [Fact]
    public void EndingRunsToTheMenu()
    {
        Load(1);
        foreach (var name in new[] { "Switch1", "Switch2", "Switch3" })
            Find(name).SendMessage("OnTriggerEnter", Worker);
        // Frame numbers count from the triggers. Each step must still be false one frame early and
        // true on its own frame; for example, frame 150 is 3 s after the triggers.
        var steps = new (int frame, Func<bool> done)[] {
            (100, () => Find("UI") == null),
            (150, () => Get<AudioSource>("Kettle").isPlaying),
            (350, () => Find("BlackPanel") != null && Get<AudioSource>("Glass").isPlaying),
            (400, () => Find("EndPanel") != null && Get<AudioSource>("Scream").isPlaying),
            (750, () => Find("Credits") != null && Find("EndPanel") == null),
            (1250, () => SceneManager.GetActiveScene().buildIndex == 0) };
        int now = 0;
        foreach (var (frame, done) in steps) {
            Frames(frame - 1 - now);
            Assert.False(done());
            Frames(1);
            Assert.True(done());
            now = frame;
        }
    }

    [Fact]
    public void CameraZoneTurnsOnForThePlayerOnly()
    {
        Load(1);
        var zone = Find("CameraZone");
        // The wall's collider is not the player, so the virtual camera stays off.
        zone.SendMessage("OnTriggerEnter", Get<Collider>("Wall"));
        Assert.Null(Find("VirtualCamera"));
        zone.SendMessage("OnTriggerEnter", Worker);
        Assert.NotNull(Find("VirtualCamera"));
        zone.SendMessage("OnTriggerExit", Worker);
        Assert.Null(Find("VirtualCamera"));
    }

    [Fact]
    public void ChargeBarShowsTheCurrentCharacter()
    {
        Load(1);
        // P held for 11 frames counts as one press. The bar follows the now current character and
        // reads 0 though the Worker still reports charging; 10 frames of Space then fill it to
        // 0.2.
        Frames(11, KeyCode.P);
        Assert.True(Get<PlayerController>("Worker").jumpIsCharging);
        Assert.Equal(0f, Charge);
        Frames(10, KeyCode.Space);
        Assert.Equal(0.2f, Charge, 3);
    }

    [Fact]
    public void WallCollisionPlaysItsSound()
    {
        Load(1);
        // Even a slow hit of 3 plays the wall sound.
        Hit("Wall", 3);
        Assert.True(Get<AudioSource>("WallSound").isPlaying);
    }
}
