/*
 * Each test drives one gameplay job from end to end. World.Load opens a scene with every key
 * released, the test sets Keyboard.current and Mouse.current as a player would, Run and Hold step
 * the engine at 1/60 s a frame, and the assertions read transforms, animator states, UI objects,
 * Time.timeScale and the active scene name. Frame counts are times, so 60 frames is one second.
 * Vectors compared with == pass when they lie within 1e-5 of each other, through the stub Vector3
 * operator.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static World;

// One test a job of the game, through the example's scenes.
public class JobTests
{
    [Fact]
    public void MainMenuStartsTheGameAndQuits() {
        Load("Menu");
        Find("Menu").SendMessage("StartGame");
        Run(1);
        Assert.Equal("DreamWorld", Scene);
        Load("Menu");
        Assert.True(Quits(() => Find("Menu").SendMessage("QuitGame")));
    }

    [Fact]
    public void LeavePausesAndTheMenuResumesReturnsOrQuits() {
        Load("DreamWorld");
        Hold(Key.Escape, 1);
        Assert.True(Find("PauseMenuPanel").activeSelf);
        Assert.Equal((0f, true, CursorLockMode.None), (Time.timeScale, Cursor.visible, Cursor.lockState));
        Hold(Key.S, 30);
        // Time.timeScale is 0 while the pause menu is open, so holding S for half a second must
        // leave z at 0 to three decimal places.
        Assert.Equal(0, Player.position.z, 3);
        Hold(Key.Escape, 1);
        Assert.False(Find("PauseMenuPanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Hold(Key.Escape, 1);
        // ResumeGame, sent directly rather than through Escape, must close the panel that the
        // Escape just before opened.
        Find("Player").SendMessage("ResumeGame");
        Assert.False(Find("PauseMenuPanel").activeSelf);
        Hold(Key.Escape, 1);
        Assert.True(Quits(() => Find("Player").SendMessage("QuitGame")));
        // QuitGame is sent while the pause set by the Escape above is active, and afterwards time
        // runs at scale 1 again.
        Assert.Equal(1, Time.timeScale);
        Find("Player").SendMessage("ReturnToMenu");
        Run(1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void EndOfTheDemoReturnsToTheMenuOrQuits() {
        Load("EndDemo");
        Assert.True(Quits(() => Find("EndDemo").SendMessage("QuitGame")));
        Find("EndDemo").SendMessage("ReturnToMenu");
        Run(1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void ControlsReachTheScripts() {
        Load("DreamWorld");
        foreach (var key in new[] { Key.W, Key.D, Key.Space, Key.LeftShift }) Keyboard.current[key].isPressed = true;
        Mouse.current.delta = new Vector2(192, -108);
        Mouse.current.scroll = new Vector2(0, 120);
        Run(1);
        // W, D and Space give the x, z and y parts one each, and the move vector has length 1, so
        // each part is 1/√3 ≈ 0.577.
        Assert.True(Sandman.Move == new Vector3(1, 1, 1) / MathF.Sqrt(3));
        // The asserted values mean the look input scales a delta of 192 by 1/960 and a delta of
        // −108 by 1/540, giving 0.2 and −0.2.
        Assert.Equal((0.2f, -0.2f), (Sandman.Look.x, Sandman.Look.y));
        Assert.Equal((1f, 120f), (Sandman.Sprint, Sandman.Switch));
        Load("DreamWorld");
        foreach (var key in new[] { Key.A, Key.S, Key.LeftCtrl, Key.E, Key.I, Key.Escape }) Keyboard.current[key].isPressed = true;
        Run(1);
        // A, S and LeftCtrl give −1 on each axis, the mirror of the first case.
        Assert.True(Sandman.Move == new Vector3(-1, -1, -1) / MathF.Sqrt(3));
        Assert.Equal((true, true), (Sandman.Info, Sandman.Leave));
    }

    [Fact]
    public void WalkingSprintingJumpingAndCrouching() {
        Load("DreamWorld");
        Hold(Key.S, 60);
        // Sixty frames at 1/60 s is one second, so z near −5 means walking covers about 5 units a
        // second.
        Assert.InRange(Player.position.z, -5.2f, -4.8f);
        Keyboard.current[Key.LeftShift].isPressed = true;
        Hold(Key.A, 60);
        // With Shift held the same second covers about 15 units along x, three times the walking
        // rate.
        Assert.InRange(Player.position.x, -15.5f, -14.5f);
        Keyboard.current[Key.LeftShift].isPressed = false;
        var top = 0f;
        Hold(Key.Space, 1);
        // Run(1) is in the loop's step part, so the peak is sampled before each of the 120 frames:
        // two seconds, enough to rise and land.
        for (var i = 0; i < 120; i++, Run(1)) top = MathF.Max(top, Player.position.y);
        Assert.InRange(top, 3.8f, 4.2f);
        // From a start height of 1 the peak near 4 is a jump of about 3 units, and the player must
        // end back near y 1.
        Assert.InRange(Player.position.y, 1f, 1.05f);
        Keyboard.current[Key.LeftCtrl].isPressed = true;
        var before = Player.position;
        Hold(Key.W, 30);
        // While LeftCtrl is held, W must not move the player at all.
        Assert.True(before == Player.position);
    }

    [Fact]
    public void LookingTurnsThePlayerAndTiltsTheCameraWithinLimits() {
        Load("DreamWorld");
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        Mouse.current.delta = new Vector2(96, 0);
        Run(1);
        // A horizontal delta of 96 in one frame turns the player's forward 5° about the y axis.
        Assert.True(Player.forward == Quaternion.Euler(0, 5, 0) * Vector3.forward);
        for (var i = 0; i < 20; i++) {
            Mouse.current.delta = new Vector2(0, 1000 + i);
            Run(1);
        }
        // The 20 frames of very large vertical deltas would tilt the camera far past any limit,
        // yet its forward stops at the 85° pitch.
        Assert.True(Find("Camera").transform.localRotation * Vector3.forward == Quaternion.Euler(85, 0, 0) * Vector3.forward);
    }

    [Fact]
    public void PointingWithinRangeShowsTheHintAndDroppingItHidesIt() {
        Load("DreamWorld");
        Assert.Equal("Pick up the Key", Find<TMPro.TextMeshProUGUI>("Hint").text);
        Assert.True(Find("Hint").activeSelf);
        // At this spot the hint's target is out of range, so one frame hides the hint and resets
        // its text to HintInRange.HiddenHint.
        Player.position = new Vector3(0, 1, -2.5f);
        Run(1);
        Assert.False(Find("Hint").activeSelf);
        Assert.Equal(HintInRange.HiddenHint, Find<TMPro.TextMeshProUGUI>("Hint").text);
    }

    [Fact]
    public void UsePicksUpItemsUntilTheInventoryIsFull() {
        Load("DreamWorld");
        // The key's PickableItem is kept because its GameObject is gone after pickup, while its
        // sound still has to be checked as playing.
        var (key, candle) = (Find<PickableItem>("Key"), Find<PickableItem>("Candle").Item);
        Hold(Key.E, 1);
        Assert.True(key.audio.isPlaying);
        Assert.Null(Find("Key"));
        var slot = Find<Image>("ItemImage0");
        // A filled slot shows the item's sprite in white.
        Assert.Equal((key.Item.UIImage, Color.white), (slot.sprite, slot.color));
        Hold(Key.E, 1);
        Hold(Key.E, 1);
        // After three uses the candle sits in the third image slot; the fourth use only logs that
        // the inventory is full.
        Assert.Same(candle.UIImage, Find<Image>("ItemImage2").sprite);
        Assert.Contains("Inventory is full!", Log(() => Hold(Key.E, 1)));
    }

    [Fact]
    public void SwitchTurnsTheSlotsAndInfoShowsTheSelectedItem() {
        Load("DreamWorld");
        var pillow = Find<PickableItem>("Pillow").Item;
        Hold(Key.E, 1);
        Hold(Key.E, 1);
        Mouse.current.scroll = new Vector2(0, -120);
        // A downward scroll of 120 selects item 1, and that item's sprite moves into the first
        // image slot.
        Assert.Contains("Item 1 selected.", Log(() => Run(1)));
        Assert.Same(pillow.UIImage, Find<Image>("ItemImage0").sprite);
        Hold(Key.I, 1);
        Assert.True(Find("ItemPanel").activeSelf);
        // The info panel shows the selected item's name and description and stops time, as pausing
        // does.
        Assert.Equal(("Pillow", pillow.Description, 0f), (Find<TMPro.TextMeshProUGUI>("ItemName").text, Find<TMPro.TextMeshProUGUI>("ItemDescription").text, Time.timeScale));
        Hold(Key.I, 1);
        Assert.False(Find("ItemPanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Mouse.current.scroll = new Vector2(0, -120);
        Run(1);
        Hold(Key.I, 1);
        // A further scroll selects the next slot, which is empty after only two pickups, so Info
        // leaves the panel closed.
        Assert.False(Find("ItemPanel").activeSelf);
    }

    [Fact]
    public void UseOpensAndClosesTheDoor() {
        Load("DreamWorld");
        Player.position = new Vector3(3, 1, 0);
        // The one frame at the new spot lets the door come into reach before E is pressed.
        Run(1);
        var animator = Find<Animator>("Door");
        Hold(Key.E, 1);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("DoorOpenAnimation"));
        Hold(Key.E, 1);
        // A second use plays the closing state on the same animator.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("DoorCloseAnimation"));
    }

    [Fact]
    public void LevelDoorsLoadTheirScenes() {
        Load("DreamWorld");
        Player.position = new Vector3(9, 1, 0);
        Run(1);
        Hold(Key.E, 1);
        Assert.Equal("Maze", Scene);
    }

    [Fact]
    public void EnteringTheAwakeMackoStateLoadsTheLightPuzzle() {
        Load("DreamWorld");
        Find<Animator>("Teddy").Play("AwakeMacko");
        Run(1);
        // Forcing the animator into AwakeMacko is enough: one frame later the light-puzzle scene
        // is active.
        Assert.Equal("LightPuzzleScene", Scene);
    }

    [Fact]
    public void OnlyThePlayerWakesTheTeddyBear() {
        Load("DreamWorld");
        var teddy = Find<Animator>("Teddy");
        // The dreamcatcher, which is not the player, is moved near the bear, and two frames later
        // the bear's animator is still in no state.
        Find("Dreamcatcher").transform.position = new Vector3(-20, 1, 0);
        Run(2);
        Assert.Null(teddy.state);
        // The dreamcatcher goes back to its place at (12, 1, 3), and the player then walks toward
        // the bear, which wakes it.
        Find("Dreamcatcher").transform.position = new Vector3(12, 1, 3);
        Player.position = new Vector3(-20, 1, -2);
        Hold(Key.W, 20);
        Assert.Equal("AwakeMacko", teddy.state);
    }

    [Fact]
    public void FallingOutOfTheWorldReloadsIt() {
        Load("DreamWorld");
        var player = Sandman.Instance;
        Player.position = new Vector3(150, 1, 0);
        // At x 150 the player falls for 150 frames, 2.5 s, and the scene reloads with a new
        // Sandman at the spawn point (0, 1, 0).
        Run(150);
        Assert.NotSame(player, Sandman.Instance);
        Assert.Equal(("DreamWorld", new Vector3(0, 1, 0)), (Scene, Player.position));
    }

    [Fact]
    public void IslandsFloatAndHaltWhileSomethingIsOnThem() {
        Load("DreamWorld");
        var island = Find<Animator>("Island");
        var speed = island.speed;
        // Each island plays one of three float states at a speed between 0.2 and 1.5.
        Assert.Contains(island.state, new[] { "Island01", "Island02", "Island03" });
        Assert.InRange(speed, 0.2f, 1.5f);
        Player.position = new Vector3(-10, 1, 0);
        Run(1);
        Assert.Equal(0, island.speed);
        Player.position = Vector3.zero;
        Run(1);
        // Standing on the island sets its speed to 0, and leaving it restores the exact speed it
        // had before.
        Assert.Equal(speed, island.speed);
    }

    [Fact]
    public void TheDreamcatcherSeatsThePlayerAndFlies() {
        Load("DreamWorld");
        var vehicle = Find("Dreamcatcher").transform;
        Player.position = new Vector3(12, 1, 0);
        Run(1);
        Hold(Key.E, 1);
        Assert.Same(vehicle, Player.parent);
        // The seat is one unit above the vehicle, which is at (12, 1, 3), and the player's own
        // movement is switched off while seated.
        Assert.True(Player.position == new Vector3(12, 2, 3));
        Assert.False(Sandman.Instance.GetComponent<PlayerMovement>().enabled);
        Mouse.current.delta = new Vector2(96, 0);
        Hold(Key.LeftCtrl, 10);
        Assert.True(vehicle.position == new Vector3(12, 1, 3));
        // LeftCtrl at the starting height leaves the vehicle at y 1, and the delta of 96 turns it
        // 5°, as it turns the player on foot.
        Assert.True(vehicle.forward == Quaternion.Euler(0, 5, 0) * Vector3.forward);
        Hold(Key.Space, 10);
        // Ten frames of Space raise the vehicle from 1 to about 6, 5 units in 1/6 s, or 30 units a
        // second.
        Assert.InRange(vehicle.position.y, 5.5f, 6.5f);
        Keyboard.current[Key.LeftShift].isPressed = true;
        Hold(Key.Space, 10);
        // With Shift held, the next ten frames add about 30 units, six times the plain rate.
        Assert.InRange(vehicle.position.y, 35.5f, 36.5f);
        Keyboard.current[Key.LeftShift].isPressed = false;
        Hold(Key.E, 1);
        // A second use unseats the player and gives movement back.
        Assert.Null(Player.parent);
        Assert.True(Sandman.Instance.GetComponent<PlayerMovement>().enabled);
    }

    [Fact]
    public void TheCompassNeedleFollowsTheGuidepostTargets() {
        Load("DreamWorld");
        var compass = Sandman.Instance.GetComponent<Compass>();
        Assert.Same(Find("Target1").transform, compass.Target);
        Player.position = new Vector3(0, 1, -4.5f);
        Run(1);
        // At z −4.5 the compass moves from Target1 on to Target2.
        Assert.Same(Find("Target2").transform, compass.Target);
        Assert.True(Find("Needle").activeSelf);
        Player.position = new Vector3(0, 1, -10);
        Run(2);
        // At z −10 the last target is passed, the target becomes null and the needle is hidden.
        Assert.Null(compass.Target);
        Assert.False(Find("Needle").activeSelf);
    }

    /// <summary>
    /// Returns root objects that carry a MazeSegment, in root order; the maze test checks that the
    /// first is the start segment.
    /// </summary>
    static MazeSegment[] Segments() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()
        .Select(g => g.GetComponent<MazeSegment>()).Where(s => s != null).ToArray();

    [Fact]
    public void TheMazeGrowsWhereThePlayerLooksAndShrinksBehind() {
        Load("Maze");
        Run(10);
        var start = Segments()[0];
        Assert.StartsWith("MazeStart", start.name);
        Assert.True(Segments().Length > 3);
        foreach (var door in Segments().SelectMany(s => s.Doors).Where(d => d.IsResolved)) {
            // Each resolved door must point to a door whose other side is itself, and its blocking
            // object must be hidden.
            Assert.Same(door, door.OtherSide.OtherSide);
            Assert.False(door.Door.activeSelf);
        }
        var north = start.Doors[0];
        // Paired doors meet at the same anchor position.
        Assert.True(north.OtherSide.Anchor.transform.position == north.Anchor.transform.position);
        Find<DebugPlayer>("DebugPlayer").Yaw = 180;
        Find("DebugPlayer").transform.position = new Vector3(0, 1.5f, -20);
        // The flyer is turned round and moved behind the start, so the north branch is out of
        // sight; two frames later it is cut away and its door is shut.
        Run(2);
        Assert.False(north.IsResolved);
        Assert.True(north.Door.activeSelf);
        Assert.DoesNotContain(Segments(), s => s.transform.position.z > 5);
    }

    [Fact]
    public void TheBeamIsReflectedBlockedAndCaught() {
        Load("LightPuzzleScene");
        var mirror = Find("Mirror").transform;
        var catchers = new[] { Find("Catcher1"), Find("Catcher2") };
        Assert.All(catchers, c => Assert.Equal(Color.red, c.GetComponent<Light>().color));
        // A yaw of −45° reflects the beam onto both catchers, and three frames later both are
        // yellow and the exit doors are shown.
        mirror.rotation = Quaternion.Euler(0, -45, 0);
        Run(3);
        Assert.All(catchers, c => Assert.Equal(Color.yellow, c.GetComponent<MeshRenderer>().material.color));
        Assert.All(catchers, c => Assert.Equal(Color.yellow, c.GetComponent<Light>().color));
        Assert.True(Find("ExitDoors").activeSelf);
        // The blocker cuts the beam before the first catcher only, so the first goes red and the
        // second stays yellow.
        Find("Blocker").transform.position = new Vector3(5, 1.5f, 7.5f);
        Run(2);
        Assert.Equal(Color.red, catchers[0].GetComponent<Light>().color);
        Assert.Equal(Color.yellow, catchers[1].GetComponent<Light>().color);
        Player.position = new Vector3(-3, 1, 0);
        Run(1);
        Hold(Key.E, 1);
        Assert.Equal("EndDemo", Scene);
    }

    [Fact]
    public void HoldingAColumnKeyTurnsTheMirror() {
        Load("LightPuzzleScene");
        var mirror = Find("Mirror").transform;
        Hold(Key.Z, 10);
        Run(10);
        // Z and X turn the mirror about y in opposite directions, by about a degree over these
        // holds.
        Assert.True(mirror.forward == Quaternion.Euler(0, -1.1f, 0) * Vector3.forward);
        Hold(Key.X, 20);
        Assert.True(mirror.forward == Quaternion.Euler(0, 1f, 0) * Vector3.forward);
    }

    [Fact]
    public void TheSecretSolverLightsEveryCatcher() {
        Load("LightPuzzleScene");
        Player.position = new Vector3(3, 1, 0);
        Run(1);
        // Using the solver at (3, 1, 0) lights both catchers and shows the exit doors, with no
        // mirror set.
        Hold(Key.E, 1);
        Assert.Equal(Color.yellow, Find<Light>("Catcher1").color);
        Assert.Equal(Color.yellow, Find<Light>("Catcher2").color);
        Assert.True(Find("ExitDoors").activeSelf);
    }

    [Fact]
    public void UseTurnsOneRoomAtATimeExactlyByItsAngle() {
        Load("LightPuzzleScene");
        var room = Find("Room").transform;
        Player.position = new Vector3(-9, 1, 0);
        Run(1);
        Hold(Key.E, 1);
        Player.position = new Vector3(-12, 1, 0);
        Run(1);
        // This second use comes one frame after the first, while that turn is still running, and
        // after 80 frames the room is still exactly 90° round.
        Hold(Key.E, 1);
        Run(80);
        Assert.True(room.forward == Quaternion.Euler(0, -90, 0) * Vector3.forward);
        Hold(Key.E, 1);
        Run(80);
        // The next use brings the room back to facing forward.
        Assert.True(room.forward == Vector3.forward);
    }

    [Fact]
    public void TheWheelTakesThePlayerAndTurnsTheRoom() {
        Load("LightPuzzleScene");
        var movement = Sandman.Instance.GetComponent<PlayerMovement>();
        Player.position = new Vector3(-6, 1, 0);
        Run(1);
        Hold(Key.E, 1);
        Run(30);
        // After the use the wheel takes over the player, moving it to z 0.5–1 and switching its
        // own movement off.
        Assert.InRange(Player.position.z, 0.5f, 1f);
        Assert.False(movement.enabled);
        Hold(Key.D, 30);
        // Thirty frames of D, half a second, turn the wheel room 15°.
        Assert.True(Find("WheelRoom").transform.forward == Quaternion.Euler(0, 15, 0) * Vector3.forward);
        Hold(Key.E, 1);
        Run(40);
        // A second use puts the player down at z −1 to −0.5 and gives movement back.
        Assert.InRange(Player.position.z, -1f, -0.5f);
        Assert.True(movement.enabled);
    }

    [Fact]
    public void AudioPlayerPlaysTheSourceItIsGiven() {
        Load("DreamWorld");
        // SendMessage passes 0 as PlaySound's argument, and the bear's AudioSource must be playing
        // straight after.
        Find("Teddy").SendMessage("PlaySound", 0);
        Assert.True(Find<AudioSource>("Teddy").isPlaying);
    }

    [Fact]
    public void TheDebugCameraFliesWhereItLooks() {
        Load("Maze");
        var flyer = Find<DebugPlayer>("DebugPlayer");
        Hold(Key.W, 60);
        // One second of W moves the flyer 5 units forward from (0, 1.5, 0).
        Assert.True(flyer.transform.position == new Vector3(0, 1.5f, 5));
        flyer.Yaw = 359.9f;
        Mouse.current.delta = new Vector2(19.2f, 0);
        Run(1);
        // A delta of 19.2 is a fifth of 96, so 1°; 359.9 + 1 wraps to 0.9.
        Assert.InRange(flyer.Yaw, 0, 1);
        for (var i = 0; i < 30; i++) {
            Mouse.current.delta = new Vector2(0, 1000);
            Run(1);
        }
        // Thirty frames of large upward deltas stop the pitch at 90.
        Assert.Equal(90, flyer.Pitch);
    }
}
