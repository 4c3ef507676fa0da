/*
 * Checks the Obi solver once per real-time second and calls Victory when no particle is inside the
 * open box with x between minX and -minX and y between minY and -minY. With the defaults, that box
 * is x in (-1, 1) and y in (-10, 10).
 */
using System.Collections.Generic;
using ZALVALIX;
using Obi;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    private int curentParticles;
    [SerializeField]
    [ReadOnly]
    private ObiSolver solver;
    private Dictionary<int, bool> destroyedParticles;
    private int maxParticles;
    private float lastUpdateTime;
    private float updateRate = 1f;
    public float minX = -1f;
    public float minY = -10f;

    void Start()
    {
        solver = GetComponent<ObiSolver>();
        
        curentParticles = solver.maxParticles;
        maxParticles = curentParticles;

        ObiParticleRenderer emitter = FindObjectOfType<ObiParticleRenderer>();

        emitter.radiusScale = 1.5f;

        destroyedParticles = new Dictionary<int, bool>();

        for (int i = 0; i < curentParticles; i++)
        {
            destroyedParticles.Add(i, false);
        }
    }

    void Update()
    {
        // realtimeSinceStartup ignores timeScale, so the check keeps its pace even while the game
        // is slowed.
        if(Time.realtimeSinceStartup < lastUpdateTime + updateRate)
        {
            return;
        }
        lastUpdateTime = Time.realtimeSinceStartup;
        UpdateParticles();
    }

    void UpdateParticles()
    {
        for (int i = 0; i < maxParticles; i++)
		{
			ObiActor actor = solver.particleToActor[i].actor;
            Vector3 pos = actor.GetParticlePosition(i);
            // The first particle found inside the box ends this check without a win. Example: a
            // particle at (0.5, 2) is inside with the defaults.
            if((pos.y > minY && pos.y < -minY) && (pos.x > minX && pos.x < -minX))
            {
                return;
            }
        }
        // Victory has its own guard, so later checks calling it again do nothing.
        GameManager.instance.Victory();
    }
}
