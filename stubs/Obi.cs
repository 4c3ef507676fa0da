// Stand-in for the Obi particle plug-in (namespace Obi), not Obi itself: the solver's maxParticles particles all belong
// to the scene's emitter, spawn at its position at the solver's first FixedUpdate, then fall under the gravity that
// UpdateParameters last applied; nothing collides and nothing is drawn.
using System.Linq;
using UnityEngine;

namespace Obi
{
    public class ObiActor : MonoBehaviour
    {
        public ObiSolver solver;
        public Vector3 GetParticlePosition(int solverIndex) => solver.positions[solverIndex];
    }

    public class ObiEmitter : ObiActor { }

    public class ObiRigidbody : MonoBehaviour { }

    public class ObiParticleRenderer : MonoBehaviour
    {
        public Color particleColor = new(1, 1, 1);
        public float radiusScale = 1;
    }

    public class ObiSolver : MonoBehaviour
    {
        public struct ParticleInActor { public ObiActor actor; }
        public struct SolverParameters { public Vector3 gravity; }

        public int maxParticles = 100;
        public SolverParameters parameters = new() { gravity = new Vector3(0, -9.81f, 0) };
        public ParticleInActor[] particleToActor;
        public Vector3[] positions, velocities;
        Vector3 gravity;

        void Awake() => UpdateParameters();
        public void UpdateParameters() => gravity = parameters.gravity;
        public void UpdateRigidbodies() { } // nothing collides

        void FixedUpdate()
        {
            if (positions == null)
            {
                ObiEmitter emitter = FindObjectOfType<ObiEmitter>();
                emitter.solver = this;
                particleToActor = Enumerable.Repeat(new ParticleInActor { actor = emitter }, maxParticles).ToArray();
                positions = Enumerable.Repeat(emitter.transform.position, maxParticles).ToArray();
                velocities = new Vector3[maxParticles];
            }
            for (int i = 0; i < maxParticles; i++)
            {
                velocities[i] += gravity * Time.fixedDeltaTime;
                positions[i] += velocities[i] * Time.fixedDeltaTime;
            }
        }
    }
}
