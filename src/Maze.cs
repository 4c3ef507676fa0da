/*
 * Sets up the level's tilting maze. It picks a random skin, moves the Obi emitter to the maze's
 * depth, builds a screen-sized quad for FakeCamera to snapshot, and turns drag input into camera
 * roll. Gravity for both the Obi solver and Unity physics follows the camera's down direction. The
 * static input event is subscribed in OnEnable and removed in OnDisable, so a disabled maze stops
 * receiving rotation.
 */
using System.Collections.Generic;
using Obi;
using UnityEngine;

public class Maze : ZALVALIX.Singleton<Maze>
{
    private Camera mainCamera;
    private ObiSolver solver;
    private ObiRigidbody obiRigidbody;
    private Rigidbody body;
    /// <summary>
    /// Only the y component is read; it gives the gravity strength.
    /// </summary>
    private Vector2 startGravity = new Vector2(-9.81f, -9.81f);

    private void OnEnable()
    {
        InputManager.onInputRotate += InputManager_OnInputRotate;
    }

    private void OnDisable()
    {
        InputManager.onInputRotate -= InputManager_OnInputRotate;
    }

    private void Start()
    {
        mainCamera = Camera.main;
        body = GetComponent<Rigidbody>();
        solver = FindObjectOfType<ObiSolver>();

        ObiEmitter emitter = FindObjectOfType<ObiEmitter>();

        // The emitter's z is set to the maze's z so particles spawn in the maze plane.
        emitter.transform.position = ZALVALIX.Vec3.set(emitter.transform.position, z: transform.position.z);

        LoadRandomMap();
        
        InitQuad();
    }

    void LoadRandomMap()
    {
        List<GameConfig.MapData> mapDatas = GameConfig.instance.data.mapSkin.skins;
        // The integer Random.Range excludes the max, so any index from 0 to Count-1 can be picked.
        // An empty list has no valid index.
        GameConfig.MapData data = mapDatas[Random.Range(0, mapDatas.Count)];

        Material skybox = data.skyboxes[Random.Range(0, data.skyboxes.Count)];
        Material maze = data.maze;
        List<Color> ballColors = data.ballColors;

        RenderSettings.skybox = skybox;

        GetComponent<MeshRenderer>().material = maze;

        ObiParticleRenderer emitter = FindObjectOfType<ObiParticleRenderer>();

        emitter.particleColor = ballColors[Random.Range(0, ballColors.Count)];
    }

    void InitQuad()
    {
        Debug.Log("Init");

        MeshRenderer qr = new GameObject().AddComponent<MeshRenderer>();
        MeshFilter mf = qr.gameObject.AddComponent<MeshFilter>();

        // The viewport corners (0,0) and (1,1) are mapped to world space. The Vector2 keeps only x
        // and y, which fixes the quad's size.
        Vector2 minPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, Camera.main.transform.position.z));
        Vector2 maxPos = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, Camera.main.transform.position.z));

        // BuildQuad centres the mesh on its origin, so min and max set only its size, and the
        // position is handled separately below.
        mf.mesh = BuildQuad(minPos, maxPos);
        qr.transform.position = ZALVALIX.Vec3.set(qr.transform.position, z: 0);
        // The quad takes the camera's x tilt and is turned 180 degrees about z.
        qr.transform.rotation = Quaternion.Euler(new Vector3(Camera.main.transform.rotation.eulerAngles.x
        ,0
        ,180));
        // FakeCamera hides this renderer while rendering, then gives it the snapshot material.
        FakeCamera.instance.RenderView(ref qr);
    }
    /// <summary>
    /// Builds a quad centred at the origin, with triangles (0,1,2) and (3,2,1) sharing one winding.
    /// Example: min (-3,-5) and max (3,5) give w 6 and h 10, so the corners sit at ±3 and ±5 with
    /// UVs 0..1.
    /// </summary>
    private static Mesh BuildQuad(Vector2 min, Vector2 max)
    {
        Mesh m = new Mesh();

        var vertices = new Vector3[4];
        float h = max.y - min.y;
        float w = max.x - min.x;
        float yHalf = h * .5f;
        float xHalf = w * .5f;

        vertices[0] = new Vector3(-xHalf, -yHalf, 0);
        vertices[1] = new Vector3(-xHalf, yHalf, 0);
        vertices[2] = new Vector3(xHalf, -yHalf, 0);
        vertices[3] = new Vector3(xHalf, yHalf, 0);

        var uv = new Vector2[vertices.Length];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 0);
        uv[3] = new Vector2(1, 1);

        var triangles = new int[6] { 0, 1, 2, 3, 2, 1 };

        var normals = new Vector3[vertices.Length];

        for (int i = 0; i < normals.Length; i++)
            normals[i] = Vector3.forward;

        // Assign our mesh's properties
        m.vertices = vertices;
        m.uv = uv;
        m.triangles = triangles;
        m.normals = normals;

        return m;
    }
    /// <summary>
    /// This overload is the same quad, with the width and height given directly instead of corner
    /// points.
    /// </summary>
    private static Mesh BuildQuad(float width, float height)
    {
        Mesh m = new Mesh();

        var v = new Vector3[4];
        float halfH = height * .5f;
        float halfW = width * .5f;

        v[0] = new Vector3(-halfW, -halfH, 0);
        v[1] = new Vector3(-halfW, halfH, 0);
        v[2] = new Vector3(halfW, -halfH, 0);
        v[3] = new Vector3(halfW, halfH, 0);

        var uv = new Vector2[v.Length];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 0);
        uv[3] = new Vector2(1, 1);

        var t = new int[6] { 0, 1, 2, 3, 2, 1 };

        var n = new Vector3[v.Length];

        for (int i = 0; i < n.Length; i++)
            n[i] = Vector3.forward;

        // Assign our mesh's properties
        m.vertices = v;
        m.uv = uv;
        m.triangles = t;
        m.normals = n;

        return m;
    }
    private void InputManager_OnInputRotate(Vector2 delta)
    {
        // Only delta.x is used, as a roll about the maze's forward axis scaled by fixedDeltaTime.
        // delta.y is ignored.
        Vector3 deltaXRotate = transform.forward * delta.x * Time.fixedDeltaTime;
        mainCamera.transform.Rotate(deltaXRotate);

        // Gravity has magnitude 9.81 along the camera's down direction. Obi and Unity physics get
        // the same vector, so fluid and rigidbodies fall the same way.
        Vector3 gravity = mainCamera.transform.up * startGravity.y;
        solver.parameters.gravity = gravity;
        Physics.gravity = gravity;
        solver.UpdateParameters();
        solver.UpdateRigidbodies();
    }
}
