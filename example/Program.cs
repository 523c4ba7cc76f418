// The start: plays Unity's part for the game. It builds the two scenes in code, runs frames,
// and takes typed commands from standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // The scenes of the build, as Unity's Build Settings list them: 0 the main menu, 1 the game.
    public static void Scenes()
    {
        // Clearing first lets the tests call this before every load without piling up entries.
        // Index 0 builds only the menu object, and index 1 runs Game.
        SceneManager.buildScenes.Clear();
        SceneManager.buildScenes.Add(() => Add<MainMenu>("MainMenu"));
        SceneManager.buildScenes.Add(Game);
    }

    /// <summary>
    /// Builds the game scene on a floor 1 high centred at y -0.5, so its top is at y 0. The three
    /// characters stand at x 0, 3 and 6, their switch triggers at x 2, 5 and 8, a camera zone at 8
    /// and a wall at 12. Wiring fields by name takes the place of Inspector references.
    /// </summary>
    static void Game()
    {
        Add<Collider>("Floor", 0, -0.5f).size = new Vector3(100, 1, 1);
        // One shared particle object is the landing-cloud prefab for all three controllers;
        // Instantiate copies it as FeetCloud(Clone).
        var cloud = Add<ParticleSystem>("FeetCloud");
        var inputs = new PlayerInput[3];
        var controllers = new PlayerController[3];
        string[] names = { "Worker", "Executive", "Manager" };
        for (int i = 0; i < 3; i++) {
            // Each character gets a body, a box collider, a ground check with a 45 degree slope
            // limit, input, a controller and a visual. The controller and the visual both hold the
            // same ground check and input.
            var go = Add<Rigidbody>(names[i], 3 * i).gameObject;
            go.tag = "Player";
            go.AddComponent<Collider>();
            var ground = go.AddComponent<GroundCheck>();
            Set(ground, "maxSlopeAngle", 45f);
            inputs[i] = go.AddComponent<PlayerInput>();
            controllers[i] = go.AddComponent<PlayerController>();
            Set(controllers[i], "groundCheck", ground, "playerInput", inputs[i], "FeetCloudParticlePrefab", cloud,
                "jumpSource", Add<AudioSource>(names[i] + "Jump"), "landSource", Add<AudioSource>(names[i] + "Land"));
            Set(go.AddComponent<PlayerVisual>(), "playerController", controllers[i], "playerInput", inputs[i], "groundCheck", ground,
                "headTransform", Add<Transform>(names[i] + "Head"), "bodyTransform", Add<Transform>(names[i] + "Body"));
        }
        var switcher = Add<CharacterSwitcher>("CharacterSwitcher");
        var ui = Add<UI>("UI");
        // Every speech bubble and panel is made inactive by Off, so GameObject.Find cannot see it
        // until the switcher turns it on.
        Set(switcher, "workerInput", inputs[0], "executiveInput", inputs[1], "managerInput", inputs[2],
            "speechBubble1", Off("Bubble1"), "speechBubble2", Off("Bubble2"), "speechBubble3", Off("Bubble3"), "speechBubble4", Off("Bubble4"),
            "bossHead", Add<Transform>("BossHead"), "bossMaterial", new Material(), "blackPanel", Off("BlackPanel"),
            "endPanel", Off("EndPanel"), "UI", ui.gameObject, "credits", Off("Credits"),
            "glassSource", Add<AudioSource>("Glass"), "kettleSource", Add<AudioSource>("Kettle"), "screamSource", Add<AudioSource>("Scream"));
        for (int i = 1; i <= 3; i++) Set(Add<CharacterSwitcherTrigger>("Switch" + i, 3 * i - 1), "characterSwitcher", switcher);
        Set(Add<CameraTrigger>("CameraZone", 8), "virtualCamera", new GameObject("VirtualCamera"));
        Set(ui, "workerController", controllers[0], "executiveController", controllers[1], "managerController", controllers[2],
            "characterSwitcher", switcher, "chargeBarImage", Add<Image>("ChargeBar"));
        var wall = Add<Collider>("Wall", 12);
        wall.size = new Vector3(1, 10, 1);
        Set(wall.gameObject.AddComponent<PlaySoundOnCollision>(), "wallSource", Add<AudioSource>("WallSound"));
    }

    /// <summary>
    /// The GameObject constructor already adds the object's Transform. So for T = Transform the
    /// existing one is returned rather than adding a second one that would not be go.transform.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    static GameObject Off(string name) => new GameObject(name) { activeSelf = false };

    // Sets serialized fields by name, as Unity's scene loader does.
    static void Set(object target, params object[] fields)
    {
        // Arguments come as name, value pairs. A name with no matching instance field on the
        // target's type makes GetField return null, and the call throws.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }

    static void Main()
    {
        // LoadScene only queues index 0. The first RunFrame builds the menu at its end, so the
        // menu's scripts get Awake and Start on the following frame.
        Scenes();
        bool quit = false;
        Application.quitting += () => quit = true;
        SceneManager.LoadScene(0);
        Application.RunFrame();
        // Status runs after every input line, failed ones included. The loop stops when input ends
        // or the quitting event has set quit.
        for (string line; !quit && (line = Console.ReadLine()) != null; Status()) {
            // A leading number N runs N frames with the named keys held, e.g. "30 Space
            // RightArrow". "send A M B" sends message M to A with B's collider, "hit A v" sends a
            // collision of upward speed v, and "move A x y" places A.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try {
                var go = w.Length > 1 ? GameObject.Find(w[1]) : null;
                if (int.TryParse(w[0], out int frames))
                    for (int i = 0; i < frames; i++) Application.RunFrame(w.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
                else if (w[0] == "send")
                    go.SendMessage(w[2], w.Length > 3 ? GameObject.Find(w[3]).GetComponent<Collider>() : null);
                else if (w[0] == "hit")
                    go.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, float.Parse(w[2]), 0) });
                else if (w[0] == "move")
                    go.transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
            } catch (Exception) {
                // An empty line, a bad key name or number, or a name Find cannot see (which leaves
                // go null) all end here; the line is echoed and nothing else happens.
                Console.WriteLine("? " + line);
            }
        }
    }

    static void Status()
    {
        var status = "scene " + SceneManager.GetActiveScene().buildIndex;
        // The menu scene has no CharacterSwitcher, so there only the scene index is printed.
        var switcher = GameObject.Find("CharacterSwitcher")?.GetComponent<CharacterSwitcher>();
        if (switcher != null) {
            // The stage is clamped to 1..3 to pick the character, so a stage of 4 reports the
            // Manager and a stage of 0 the Worker.
            var input = new[] { switcher.workerInput, switcher.executiveInput, switcher.managerInput }[Math.Clamp(switcher.stage, 1, 3) - 1];
            var ground = input.GetComponent<GroundCheck>();
            status += $" stage {switcher.stage} charge {GameObject.Find("ChargeBar").GetComponent<Image>().fillAmount:F2} {input.name}"
                + $" at {input.transform.position} velocity {input.GetComponent<Rigidbody>().linearVelocity} grounded {ground.isGrounded} canJump {ground.canJump}";
        }
        Console.WriteLine(status);
    }
}
