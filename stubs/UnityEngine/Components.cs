// Stand-in for the Unity engine (not served by any registry): the built-in components that the
// scripts touch. Nothing is simulated, drawn or played: bodies, joints, cameras, animators, lines,
// texts, particles and sounds hold what the scripts set, and Physics.Raycast tests rays against
// the box colliders of active objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, in order.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AnimationState
    {
        public float time;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
    }

    public class LineRenderer : Component
    {
        public readonly List<Vector3> positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index)
                positions.Add(Vector3.zero);
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        /// <summary>Particles emitted so far; none ever dies here.</summary>
        public int particleCount;

        public void Emit(int count) => particleCount += count;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag;
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>A continuous force over one frame, as ForceMode.Force.</summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
    }

    public class SpringJoint : Component
    {
        public float spring;
        public Vector3 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        public Rigidbody connectedBody;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName) => Array.IndexOf(builtIn, layerName);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>The nearest box collider of an active object on a layer of the mask; a ray that starts inside a box does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0))
                foreach (BoxCollider box in go.Live.OfType<BoxCollider>().Where(b => b.enabled))
                {
                    Vector3 o = go.transform.InverseTransformPoint(origin) - box.center;
                    Vector3 d = go.transform.InverseTransformPoint(origin + direction) - box.center - o;
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    for (int axis = 0; axis < 3; axis++)
                    {
                        float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                        float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                        float half = (axis == 0 ? box.size.x : axis == 1 ? box.size.y : box.size.z) / 2;
                        if (Math.Abs(da) < 1e-8f)
                        {
                            if (Math.Abs(oa) > half)
                                far = float.NegativeInfinity;
                            continue;
                        }
                        float t1 = (-half - oa) / da, t2 = (half - oa) / da;
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (near >= 0 && near <= far && near <= best)
                    {
                        best = near;
                        hitInfo = new RaycastHit { point = origin + direction * near, distance = near, collider = box };
                    }
                }
            return hitInfo.collider != null;
        }
    }
}
