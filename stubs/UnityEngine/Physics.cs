// Stand-in for the Unity engine (it can't run here): colliders as spheres, rigidbodies, agents and the
// plain maths types the scripts use. Engine steps them each frame.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        internal bool Touches(Vector3 center, float otherRadius) =>
            Vector3.Distance(transform.position, center) <= radius + otherRadius;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by the whole motion with no collision and returns nothing, where Unity's Move
        /// stops at colliders, slides along them and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (enabled) { transform.position += motion; }
        }
    }

    // Mass 1; gravity pulls it each frame and the floor at y = 0 stops it.
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public enum ForceMode { Impulse }

    public enum QueryTriggerInteraction { Collide }

    public class Collision
    {
        public Collider collider { get; }
        public Collision(Collider collider) => this.collider = collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        // Triggers are always included.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction = default) =>
            Engine.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Touches(position, radius)).ToArray();
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => a * (1f / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) / distance * maxDistanceDelta;
        }

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) =>
            MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// Max is never returned here, where Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        // Whole numbers: max is excluded.
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Straight lines between the keys, flat before the first and after the last.
    public class AnimationCurve
    {
        private readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) => _keys = keys;

        /// <summary>
        /// Unity's keys made from a time and a value alone have flat tangents, so its curve eases
        /// in and out of each key instead of following these straight lines.
        /// </summary>
        public float Evaluate(float time)
        {
            int i = Array.FindIndex(_keys, k => k.time >= time);
            if (i <= 0) { return _keys[i == 0 ? 0 : _keys.Length - 1].value; }
            Keyframe a = _keys[i - 1], b = _keys[i];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination at its speed: the floor is open, there is no navmesh.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        internal Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
