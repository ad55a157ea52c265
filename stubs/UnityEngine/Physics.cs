// Stand-in for the Unity engine's physics: rays are tested against sphere colliders only.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 toCentre = c - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            float d2 = toCentre.sqrMagnitude - along * along;
            if (d2 > r * r)
            {
                return false;
            }
            float half = Mathf.Sqrt(r * r - d2);
            float distance = along - half >= 0f ? along - half : along + half;
            if (distance < 0f)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(distance);
            hit = new RaycastHit { point = point, distance = distance, collider = this };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Only SphereColliders are tested, with no distance or layer limit. Hits are sorted
        /// nearest first, an order Unity does not promise.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray) =>
            Object.FindObjectsOfType<SphereCollider>()
                .Select(c => (hit: c.Intersect(ray, out RaycastHit h), h))
                .Where(p => p.hit).Select(p => p.h).OrderBy(h => h.distance).ToArray();

        /// <summary>The nearest hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
