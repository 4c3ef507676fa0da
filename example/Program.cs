// The start: plays the engine's part. It builds the level scene as the editor would have saved it, runs frames, feeds a
// drag through the Input stand-in and builds each scene the game loads. A level number as argument starts from it.
using Obi;
using UnityEngine;
using UnityEngine.SceneManagement;

// int.Parse throws FormatException on an argument that is not a whole number; with no argument the
// progress keeps its default level 1.
if (args.Length > 0) UI.Data.instance.currentLevel = int.Parse(args[0]);
Level.Build("Level_1");
// Each frame moves the simulated clock on by Time.fixedDeltaTime, 0.02 s, so Run(1f) is about 50
// frames.
Level.Run(1f);
Debug.Log($"Level {UI.Data.instance.currentLevel}: skin {RenderSettings.skybox.name} / {Maze.instance.GetComponent<MeshRenderer>().material.name}, balls {Object.FindObjectOfType<ObiParticleRenderer>().particleColor}");
// Material.GetTexture gives null for a name that was never set, so the next line counts on the
// level's setup having put a texture under _MainTex by now.
Texture snapshot = FakeCamera.instance.material.GetTexture("_MainTex");
Debug.Log($"Quad snapshot {snapshot.width}x{snapshot.height}, screen uncovered: {!UI.instance.cover.activeSelf}");

// The first frame with touching set sees GetMouseButtonDown, and the loop's increment runs after
// each frame, so the ten frames see x at 500, 510 and on up to 590, and x is 600 when the loop
// ends.
Input.mousePosition = new Vector3(500, 900, 0);
Input.touching = true;
for (int i = 0; i < 10; i++, Input.mousePosition.x += 10) Level.Frame();
// Only the next frame sees GetMouseButtonUp, since Input.wasTouching is copied at the end of each
// Host.Frame.
Input.touching = false;
Level.Frame();
Debug.Log($"Drag: camera roll {Camera.main.transform.rotation.eulerAngles.z:F1}, gravity {Physics.gravity}");
// Until throws TimeoutException with this text if the condition is still false after 1000 frames,
// about 20 simulated seconds.
Level.Until(() => !InputManager.instance.enabled, "Victory: every ball has left the play area");
Level.Until(() => UI.instance.resultPanel.activeSelf, "Result screen shown");

GameManager.instance.NextLevel(); // the result's Next button
Level.Run(1f);
Debug.Log($"Level {UI.Data.instance.currentLevel}: the reward button skips it");
// With true the level still advances, but, as the tests check, no win is counted and no ad is
// asked for.
GameManager.instance.Victory(true);
Level.Until(() => UI.instance.resultPanel.activeSelf, "Result screen shown");
GameManager.instance.NextLevel();
Level.Frame();

/// <summary>
/// Build makes a scene's objects, Frame builds any scene LoadScene asked for and then runs one Host
/// frame, and Run and Until repeat Frame by simulated time or until a condition holds.
/// </summary>
public static class Level
{
    /// <summary>The level scene as the editor saved it.</summary>
    public static void Build(string name)
    {
        Debug.Log($"[{Time.realtimeSinceStartup:F2}s] Scene {name} loaded");
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        Camera view = new GameObject("FakeCamera").AddComponent<Camera>();
        view.enabled = false;
        view.targetTexture = new RenderTexture(256, 256, 24);
        FakeCamera fake = view.gameObject.AddComponent<FakeCamera>();
        fake.material = new Material(Shader.Find("Unlit/Texture"));
        fake.renderMask = 1 << 8;
        UI ui = new GameObject("UI").AddComponent<UI>();
        ui.cover = new GameObject("Cover");
        ui.resultPanel = new GameObject("Result");
        ui.resultPanel.SetActive(false);
        ui.rewardBtn = new GameObject("Reward button");
        GameObject maze = new GameObject("Maze");
        maze.AddComponent<MeshRenderer>();
        maze.AddComponent<Rigidbody>();
        maze.AddComponent<Maze>();
        ObiSolver solver = new GameObject("Solver").AddComponent<ObiSolver>();
        solver.maxParticles = 200;
        solver.gameObject.AddComponent<ParticleController>();
        GameObject emitter = new GameObject("Emitter");
        emitter.transform.position = new Vector3(0, 5, -2);
        emitter.AddComponent<ObiEmitter>();
        emitter.AddComponent<ObiParticleRenderer>();
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        // Parented to the GameManager so that GetComponentInChildren on it finds this
        // ParticleSystem.
        new GameObject("Victory effect").AddComponent<ParticleSystem>().transform.parent = game.transform;
        new GameObject("InputManager").AddComponent<InputManager>().rotateSpeed = 10;
    }

    /// <summary>One frame; a scene the game has asked for is built first.</summary>
    public static void Frame()
    {
        // LoadScene has already emptied the old scene, so the new one is built before any
        // behaviour runs; requested is cleared afterwards so the next Frame does not build it
        // twice.
        if (SceneManager.requested != null) Build(SceneManager.requested);
        SceneManager.requested = null;
        Host.Frame();
    }

    public static void Run(float seconds)
    {
        // end is fixed once, so the loop counts simulated time, not frames; float rounding of the
        // 0.02 s steps can add one frame.
        for (float end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end;) Frame();
    }

    public static void Until(System.Func<bool> done, string what)
    {
        // The condition is checked before each frame, so one that already holds runs no frame; the
        // throw comes once 1000 frames have run without it.
        for (int frame = 0; !done(); frame++)
        {
            if (frame == 1000) throw new System.TimeoutException(what);
            Frame();
        }
        Debug.Log($"[{Time.realtimeSinceStartup:F2}s] {what}");
    }
}
