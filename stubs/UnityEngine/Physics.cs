// Stand-in for the Unity engine (not the engine): no physics simulation. A ray looking down z hits the
// enabled collider whose box holds the ray's x and y: the object's rect where it has a RectTransform,
// else its collider's size around its position; the nearest along the ray wins. Animation components hold
// their clips and parameters; nothing is animated. Animation curves are evaluated between their keys.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The box's width and height in world units, where the object has no RectTransform.</summary>
        public Vector2 size { get; set; } = Vector2.one;

        internal bool Contains(Vector3 point)
        {
            var rect = transform as RectTransform;
            Vector2 half = rect != null ? new Vector2(rect.rect.width * transform.lossyScale.x, rect.rect.height * transform.lossyScale.y) / 2f : size / 2f;
            Vector3 centre = transform.position;
            return Mathf.Abs(point.x - centre.x) <= half.x && Mathf.Abs(point.y - centre.y) <= half.y;
        }
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { public bool convex { get; set; } }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                float distance = ray.direction.z == 0 ? 0 : (c.transform.position.z - ray.origin.z) / ray.direction.z;
                if (distance < 0 || distance > maxDistance) continue;
                var point = ray.GetPoint(distance);
                if (c.Contains(point)) hits.Add(new RaycastHit { collider = c, point = point, distance = distance });
            }
            if (hits.Count == 0) return false;
            hitInfo = hits.OrderBy(h => h.distance).First();
            return true;
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip { get; set; }
        float m_stopsAt = -1f;
        /// <summary>True while the clip played last has not run its length in simulated time.</summary>
        public bool isPlaying { get { return Time.time < m_stopsAt; } }
        public void AddClip(AnimationClip c, string newName) { m_clips[newName] = c; }
        public AnimationClip GetClip(string name) { AnimationClip c; return m_clips.TryGetValue(name, out c) ? c : null; }
        public bool Play() { m_stopsAt = clip != null ? Time.time + clip.length : -1f; return isPlaying; }
        public void Stop() { m_stopsAt = -1f; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { m_integers[name] = value; }
        public int GetInteger(string name) { int v; return m_integers.TryGetValue(name, out v) ? v : 0; }
    }
}

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, evaluated as straight segments between them (the stand-in ignores tangents).</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }
}
