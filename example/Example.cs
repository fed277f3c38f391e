// The start: it plays the engine's part for the game's scripts. It builds each scene's objects when the scene
// loads, as the game's scenes hold them (blank art, only what the scripts need, wired as the editor would),
// then feeds keys and mouse from the commands on standard input and runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// The ground box goes on this layer, and the ground masks below are 1 &lt;&lt; 3 = 8, so the
    /// player's and the dreamcatcher's ground checks hit only that box.
    /// </summary>
    const int GroundLayer = 3;

    /// <summary>
    /// Build is hooked to sceneLoaded before the first LoadScene, because that call only records
    /// the scene name and Engine.Tick builds the scene at the end of the frame. Commands are then
    /// read until standard input ends or Application.Quit raises quitting.
    /// </summary>
    public static void Main() {
        var quit = false;
        // The quitting flag ends both the read loop and any wait that is still running.
        Application.quitting += () => quit = true;
        SceneManager.sceneLoaded += Build;
        SceneManager.LoadScene("Menu");
        // A zero-length first frame loads Menu through Build, so the menu exists before the first
        // command is read.
        Engine.Tick(0);
        // The mouse delta is cleared at the end of each frame, so this held value is written again
        // before every tick of a wait. "mouse 0 0" stops the turning.
        var mouse = new Vector2();
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            // An empty line gives no first word, matches no case, and is skipped.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault()) {
                // Key names match the Key enum without regard to case, so "press w" holds Key.W
                // until "release w". A name that is not in the enum makes Enum.Parse throw.
                case "press": Keyboard.current[Enum.Parse<Key>(words[1], true)].isPressed = true; break;
                case "release": Keyboard.current[Enum.Parse<Key>(words[1], true)].isPressed = false; break;
                case "mouse": mouse = new Vector2(float.Parse(words[1]), float.Parse(words[2])); break;
                // Scroll is cleared at the end of each frame, so it counts only during the first
                // tick of the next wait.
                case "scroll": Mouse.current.scroll = new Vector2(0, float.Parse(words[1])); break;
                // With a fourth word, that integer is sent as the message's argument. Without one,
                // null is sent, so only a method of that name with no parameters is called.
                case "click": Find(words[1]).SendMessage(words[2], words.Length > 3 ? int.Parse(words[3]) : null); break;
                case "wait":
                    // Each step is one 1/60 s frame, so "wait 60" runs one second at timeScale 1.
                    // A quit during the loop ends it early.
                    for (var i = 0; i < int.Parse(words[1]) && !quit; i++) {
                        Mouse.current.delta = mouse;
                        Engine.Tick(1 / 60f);
                    }
                    // The status is printed once, after the last frame of the wait.
                    Console.WriteLine(Status());
                    break;
                case "show": Console.WriteLine(Show(Find(words[1]))); break;
                // Only root objects whose own active flag is set are listed. Their children are
                // not.
                case "list": Console.WriteLine(string.Join(", ", SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.activeSelf).Select(g => g.name))); break;
            }
        }
    }

    // Active or not, as the editor's hierarchy finds it.
    public static GameObject Find(string name) => SceneManager.GetActiveScene().GetRootGameObjects()
        .SelectMany(g => g.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => t.name == name)?.gameObject;

    /// <summary>
    /// The scene name comes first. When Sandman.Instance is set, the player's position follows,
    /// then the hint, the open item, and the pause state, each only while its HUD object is active.
    /// </summary>
    static string Status() {
        var status = SceneManager.GetActiveScene().name;
        if (Sandman.Instance == null) return status;
        // The HUD is the HeadsUpDisplay that GroundAndPlayer puts on the player object.
        var hud = Sandman.Instance.GetComponent<HeadsUpDisplay>();
        status += " player " + Sandman.Instance.transform.position;
        if (hud.Hint.gameObject.activeSelf) status += " hint: " + hud.Hint.text;
        if (hud.ItemPanel.activeSelf) status += $" item: {hud.ItemName.text}: {hud.ItemDescription.text}";
        return hud.PauseMenuPanel.activeSelf ? status + " paused" : status;
    }

    /// <summary>
    /// Position and forward are world values, and the active flag takes the parents into account.
    /// </summary>
    static string Show(GameObject g) {
        if (g == null) return "no such object";
        var shown = $"{g.name} {(g.activeInHierarchy ? "active" : "inactive")} at {g.transform.position} forward {g.transform.forward}";
        var animator = g.GetComponent<Animator>();
        if (animator != null) shown += $" state {animator.state} speed {animator.speed}";
        var audio = g.GetComponent<AudioSource>();
        return audio != null && audio.isPlaying ? shown + " playing" : shown;
    }

    /// <summary>
    /// This runs after every scene load. A scene name that is not listed here loads empty.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode) {
        Console.WriteLine("scene " + scene.name);
        switch (scene.name) {
            case "Menu": New("Menu").AddComponent<MenuController>(); break;
            case "EndDemo": New("EndDemo").AddComponent<EndDemoController>(); break;
            case "DreamWorld": DreamWorld(); break;
            case "LightPuzzleScene": LightPuzzle(); break;
            case "Maze": Maze(); break;
        }
    }

    /// <summary>
    /// The parent is set before the position, so the given position is a world position whether or
    /// not there is a parent.
    /// </summary>
    static GameObject New(string name, Vector3 position = default, GameObject parent = null, int layer = 0) {
        var g = new GameObject(name) { layer = layer };
        g.transform.SetParent(parent?.transform);
        g.transform.position = position;
        return g;
    }

    static BoxCollider Box(GameObject g, Vector3 size, bool isTrigger = false) {
        var box = g.AddComponent<BoxCollider>();
        (box.size, box.isTrigger) = (size, isTrigger);
        return box;
    }

    // Something the player points at: a box with its hint.
    static GameObject Pointable(string name, Vector3 position, string hint, float size = 1, GameObject parent = null) {
        var g = New(name, position, parent);
        Box(g, Vector3.one * size);
        g.AddComponent<HintInRange>().Hint = hint;
        return g;
    }

    // What the editor sets in [SerializeField] private fields: name, value, name, value, ...
    static void Set(object target, params object[] fields) {
        for (var i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }

    /// <summary>
    /// A new asset is read from Controls.inputactions beside the executable on each call.
    /// </summary>
    static InputActionAsset Controls() => InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));

    static void GroundAndPlayer(Vector3 position) {
        // The 200 x 1 x 200 box is centred at y -0.5, so its top is at y 0.
        Box(New("Ground", new Vector3(0, -0.5f, 0), null, GroundLayer), new Vector3(200, 1, 200));
        var player = New("Player", position);
        // The tag lets scripts find the player with FindGameObjectWithTag("Player").
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        player.AddComponent<Sandman>();
        // Nothing above adds a PlayerInput, so this lookup relies on the component being there
        // once Sandman is added.
        player.GetComponent<PlayerInput>().actions = Controls();
        // As a child of the player, the camera sits 0.8 above the player's centre and moves with
        // it.
        var camera = New("Camera", position + new Vector3(0, 0.8f, 0), player);
        camera.AddComponent<Camera>();
        // -1 has every bit set, so the ray emitter's mask covers all layers.
        camera.AddComponent<RayEmitter>().RayCatcherMask = -1;
        var movement = player.AddComponent<PlayerMovement>();
        (movement.groundCheck, movement.groundMask, movement.normalHeight) = (New("GroundCheck", position - Vector3.up, player).transform, 1 << GroundLayer, 2);
        var look = player.AddComponent<LookAround>();
        (look.Target, look.Speed, look.MaxStep) = (player.transform, 3000, 10);

        // The HUD is a plain object under the player. Its texts and panels are children that hold
        // no art.
        var canvas = New("HUD", position, player);
        TextMeshProUGUI Text(string name, GameObject parent) => New(name, position, parent).AddComponent<TextMeshProUGUI>();
        var hud = player.AddComponent<HeadsUpDisplay>();
        hud.Hint = Text("Hint", canvas);
        // The hint starts hidden, and Status reports it only while it is shown.
        hud.Hint.gameObject.SetActive(false);
        hud.ItemPanel = New("ItemPanel", position, canvas);
        (hud.ItemName, hud.ItemDescription) = (Text("ItemName", hud.ItemPanel), Text("ItemDescription", hud.ItemPanel));
        hud.ItemPanel.SetActive(false);
        hud.ItemImages = Enumerable.Range(0, 3).Select(i => New("ItemImage" + i, position, canvas).AddComponent<Image>()).ToArray();
        // A clear colour keeps the three item slots blank.
        foreach (var image in hud.ItemImages) image.color = Color.clear;
        hud.PauseMenuPanel = New("PauseMenuPanel", position, canvas);
        hud.PauseMenuPanel.SetActive(false);
        player.AddComponent<Inventory>();
        player.AddComponent<Compass>().Handle = New("Needle", position, canvas).transform;
        player.AddComponent<PauseMenuController>();
    }

    // The player starts at the origin facing +z; what it points at stands in a row at z 2.5, every 3 along x.
    static void DreamWorld() {
        GroundAndPlayer(new Vector3(0, 1, 0));
        New("InputHack").AddComponent<WelvavikDirtyInputHack>();
        string[] names = { "Key", "Pillow", "Candle", "Feather" };
        for (var i = 0; i < names.Length; i++) {
            // The four items stand 0.5 apart, at z 2, 2.5, 3 and 3.5, in front of the player at
            // height 1.8. For example, i = 1 puts the Pillow at z 2.5. Each is a 0.3 box.
            var item = Pointable(names[i], new Vector3(0, 1.8f, 2 + i * 0.5f), "Pick up the " + names[i], 0.3f).AddComponent<PickableItem>();
            item.Item = ScriptableObject.CreateInstance<ItemDescription>();
            (item.Item.Name, item.Item.Description, item.Item.UIImage) = (names[i], "A " + names[i] + " from a dream.", new Sprite());
            item.audio = item.gameObject.AddComponent<AudioSource>();
        }
        // The Animator sits on the door at ground level. The pointable DoorLeaf under it holds the
        // box, the hint and the DoorController.
        var door = New("Door", new Vector3(3, 0, 2.5f));
        door.AddComponent<Animator>();
        Pointable("DoorLeaf", new Vector3(3, 1.8f, 2.5f), "Open or close the door", 1, door).AddComponent<DoorController>();
        Pointable("PuzzleDoor", new Vector3(6, 1.8f, 2.5f), "To the light puzzle").AddComponent<DoorLevelChange>().TargetScene = "LightPuzzleScene";
        Pointable("MazeEntrance", new Vector3(9, 1.8f, 2.5f), "To the maze").AddComponent<DoorLevelChange>().TargetScene = "Maze";

        var dreamcatcher = Pointable("Dreamcatcher", new Vector3(12, 1, 3), "Get in the dreamcatcher", 2);
        dreamcatcher.AddComponent<Rigidbody>().isKinematic = true;
        dreamcatcher.AddComponent<GetInOutVehicle>().seat = New("Seat", new Vector3(12, 1, 3), dreamcatcher).transform;
        // Nothing here adds the DreamcatcherMovement, so it has to come from the components added
        // above. It starts disabled.
        var flight = dreamcatcher.GetComponent<DreamcatcherMovement>();
        (flight.enabled, flight.groundMask) = (false, 1 << GroundLayer);
        // The dreamcatcher's ground check is at y 0, the ground's top face.
        flight.groundCheck = New("DreamcatcherGroundCheck", new Vector3(12, 0, 3), dreamcatcher).transform;

        // Both guide targets lie behind the player's start, on the -z side.
        New("Guidepost").AddComponent<Guidepost>().Targets = new List<Transform> { New("Target1", new Vector3(0, 1, -5)).transform, New("Target2", new Vector3(0, 1, -10)).transform };

        var island = New("Island", new Vector3(-10, 1, 0));
        island.AddComponent<Animator>();
        // A 4 x 4 x 4 trigger box marks the island's area.
        Box(island, new Vector3(4, 4, 4), true);
        island.AddComponent<IslandManager>();

        var teddy = New("Teddy", new Vector3(-20, 1, 3));
        // Playing the state "AwakeMacko" on this Animator calls the SceneChange behaviour's
        // OnStateEnter.
        teddy.AddComponent<Animator>().states["AwakeMacko"] = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<SceneChange>() };
        teddy.AddComponent<AudioPlayer>().audioSource = new List<AudioSource> { teddy.AddComponent<AudioSource>() };
        // The trigger stands 3 units in front of the teddy along z.
        var trigger = New("TeddyTrigger", new Vector3(-20, 1, 0));
        Box(trigger, new Vector3(2, 4, 2), true);
        trigger.AddComponent<TeddyBearTrigger>().teddyBear = teddy;

        var fall = New("FallRespawn", new Vector3(0, -20, 0));
        // A 1000-wide trigger 20 below the ground, far wider than the 200-wide ground, catches
        // anything that falls off the edge.
        Box(fall, new Vector3(1000, 2, 1000), true);
        fall.AddComponent<FallRespawn>();
    }

    // Two emitters shoot at the mirror's two faces; turned 45 degrees it sends one beam to each catcher.
    static void LightPuzzle() {
        GroundAndPlayer(new Vector3(0, 1, 0));
        // The inactive Prefabs parent keeps the Beam template from running. Instantiated copies
        // have no parent and start active.
        var prefabs = New("Prefabs");
        prefabs.SetActive(false);
        var beam = New("Beam", default, prefabs);
        beam.AddComponent<Beam>().boxCollider = Box(beam, Vector3.one * 0.05f, true);
        // The two emitters stand at x 0 and x 10, on either side of the mirror at x 5, and turn
        // their beams by a yaw of -90 and 90.
        foreach (var (x, yaw) in new[] { (0f, -90f), (10f, 90f) }) {
            var emitter = New("Emitter", new Vector3(x, 1.5f, 10)).AddComponent<BeamController>();
            (emitter.beamObject, emitter.beamRotation) = (beam, new Vector3(0, yaw, 0));
        }
        // The mirror, the blocker and the catchers each go on their own layer: 30, 29 and 28.
        var mirror = New("Mirror", new Vector3(5, 1.5f, 10), null, 30);
        Box(mirror, new Vector3(0.1f, 2, 2));
        var column = mirror.AddComponent<Column>();
        (column.left, column.right) = (Key.Z, Key.X);
        Box(New("Blocker", new Vector3(-3, 1.5f, 10), null, 29), Vector3.one);

        // The exit door starts inactive under ExitDoors, which is handed to the solver.
        var exitDoors = New("ExitDoors");
        Pointable("ExitDoor", new Vector3(-3, 1.8f, 2.5f), "Wake up", 1, exitDoors).AddComponent<DoorLevelChange>().TargetScene = "EndDemo";
        exitDoors.SetActive(false);
        var solver = New("BeamSolver").AddComponent<BeamSolverController>();
        Set(solver, "exitDoors", exitDoors);
        // The catchers stand at z 5 and z 15, on either side of the mirror at z 10, along x 5.
        // They are named Catcher1 and Catcher2.
        var catchers = new[] { 5f, 15f }.Select((z, i) => {
            var g = New("Catcher" + (i + 1), new Vector3(5, 1.5f, z), null, 28);
            Box(g, new Vector3(1, 2, 1));
            var catcher = g.AddComponent<BeamCatcher>();
            // The red "off" material also sets the light's starting colour. Yellow is the active
            // material.
            var off = new Material { color = Color.red };
            (g.AddComponent<MeshRenderer>().material, g.AddComponent<Light>().color) = (off, off.color);
            Set(catcher, "activeMaterial", new Material { color = Color.yellow }, "deactiveMaterial", off, "lightSource", g.GetComponent<Light>(), "solverController", solver);
            return catcher;
        }).ToArray();
        Set(Pointable("SecretSolver", new Vector3(3, 1.8f, 2.5f), "Something is odd here").AddComponent<SecretSolver>(), "beamCatchers", catchers);

        var room = New("Room", new Vector3(0, 0, 30));
        // TurnLeft sets rotateAbout to -90. TurnRight keeps the field's default.
        Set(Pointable("TurnLeft", new Vector3(-9, 1.8f, 2.5f), "Turn the room left").AddComponent<RotateObject>(), "roomToRotate", room, "rotateAbout", -90f);
        Set(Pointable("TurnRight", new Vector3(-12, 1.8f, 2.5f), "Turn the room right").AddComponent<RotateObject>(), "roomToRotate", room);
        Set(Pointable("Wheel", new Vector3(-6, 1.8f, 2.5f), "Turn the wheel").AddComponent<RotateObjectWheel>(), "rotationSpeed", 30f,
            "standingPos", New("StandingPoint", new Vector3(-6, 1, 1)).transform, "endingPos", New("EndingPoint", new Vector3(-6, 1, -1)).transform,
            "roomToRotate", New("WheelRoom", new Vector3(-6, 0, 30)));
    }

    /// <summary>
    /// There is no ground and no Sandman in this scene. A DebugPlayer object with its own camera
    /// and controls moves around the generated maze.
    /// </summary>
    static void Maze() {
        var templates = New("Templates");
        templates.SetActive(false);
        var generator = New("MazeGenerator").AddComponent<MazeGenerator>();
        // Hall has doors on all four sides, and Corridor has doors on two opposite sides.
        generator.Templates = new[] { Segment("Hall", templates, 0, 90, 180, 270), Segment("Corridor", templates, 0, 180) };
        var flyer = New("DebugPlayer", new Vector3(0, 1.5f, 0));
        flyer.AddComponent<CharacterController>();
        flyer.AddComponent<PlayerInput>().actions = Controls();
        generator.PlayerCamera = flyer.AddComponent<Camera>();
        var debug = flyer.AddComponent<DebugPlayer>();
        (debug.Step, debug.Sensitivity) = (5, 600);
    }

    // A 10 x 4 x 10 segment: a door in the middle of each side at the given angles, walls around.
    static MazeSegment Segment(string name, GameObject parent, params float[] doorAngles) {
        var layer = LayerMask.NameToLayer("Maze");
        var segment = New(name, default, parent, layer).AddComponent<MazeSegment>();
        segment.Size = new Vector3(10, 4, 10);
        segment.Doors = doorAngles.Select(angle => {
            // Rotating (0, 1.5, 4.9) about y moves the door to the side at that angle. At 90
            // degrees it goes to (4.9, 1.5, 0), just inside the segment's half-width of 5. The
            // anchor sits on the edge itself, at distance 5.
            var door = New("Door", Quaternion.Euler(0, angle, 0) * new Vector3(0, 1.5f, 4.9f), segment.gameObject, layer);
            door.AddComponent<MeshRenderer>();
            return new MazeDoor { Anchor = New("Anchor", Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, 5), segment.gameObject, layer), Door = door, Angle = angle };
        }).ToArray();
        foreach (var angle in new[] { 0f, 90f, 180f, 270f })
            foreach (var (x, width) in doorAngles.Contains(angle) ? new[] { (-3f, 4f), (3f, 4f) } : new[] { (0f, 10f) }) {
                // Each wall is 4 high and centred at y 2, so it stands on y 0. It is turned to
                // face the same way as its side.
                var wall = New("Wall", Quaternion.Euler(0, angle, 0) * new Vector3(x, 2, 4.9f), segment.gameObject, layer);
                wall.transform.rotation = Quaternion.Euler(0, angle, 0);
                Box(wall, new Vector3(width, 4, 0.2f));
            }
        return segment;
    }
}
