// Stand-in for the Unity engine (UnityEngine): 2D colliders, layers and the queries the game's
// scripts make (Raycast, Linecast, OverlapCircleAll), plus OnCollisionEnter2D when colliders start
// to touch. Boxes are axis-aligned; there are no other dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layers by number; the host names the ones it uses.
        public static string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(Layers, layerName);
        /// <summary>
        /// An unknown name gives NameToLayer -1, and C# shifts 1 &lt;&lt; -1 by 31, so the sign bit
        /// is added; a repeated name is also added twice. Unity leaves unknown names out of the
        /// mask and ORs the rest.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>
        /// The offset is scaled but not rotated, and a negative scale does not mirror it. In Unity
        /// a collider's offset turns and flips with its transform.
        /// </summary>
        internal Vector2 Center => (Vector2)transform.position + Vector2Scale(offset, transform.lossyScale);
        internal static Vector2 Vector2Scale(Vector2 a, Vector3 s) => new Vector2(a.x * Math.Abs(s.x), a.y * Math.Abs(s.y));
        // The distance along a unit direction at which the ray enters, 0 when it starts inside.
        internal abstract float? Enter(Vector2 Origin, Vector2 Direction);
        internal abstract Vector2 Closest(Vector2 Point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        Vector2 Half => Vector2Scale(size, transform.lossyScale) / 2;

        internal override float? Enter(Vector2 Origin, Vector2 Direction)
        {
            Vector2 Low = Center - Half, High = Center + Half;
            float Near = 0, Far = float.MaxValue;
            for (int Axis = 0; Axis < 2; Axis++)
            {
                float O = Axis == 0 ? Origin.x : Origin.y, D = Axis == 0 ? Direction.x : Direction.y;
                float Lo = Axis == 0 ? Low.x : Low.y, Hi = Axis == 0 ? High.x : High.y;
                if (Math.Abs(D) < 1e-9f)
                {
                    if (O < Lo || O > Hi) return null;
                    continue;
                }
                float T1 = (Lo - O) / D, T2 = (Hi - O) / D;
                Near = Math.Max(Near, Math.Min(T1, T2));
                Far = Math.Min(Far, Math.Max(T1, T2));
            }
            return Near <= Far ? Near : (float?)null;
        }

        internal override Vector2 Closest(Vector2 Point) => new Vector2(
            Math.Max(Center.x - Half.x, Math.Min(Point.x, Center.x + Half.x)),
            Math.Max(Center.y - Half.y, Math.Min(Point.y, Center.y + Half.y)));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float Radius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override float? Enter(Vector2 Origin, Vector2 Direction)
        {
            Vector2 ToCenter = Center - Origin;
            if (ToCenter.magnitude <= Radius) return 0;
            float Along = ToCenter.x * Direction.x + ToCenter.y * Direction.y;
            float Miss = ToCenter.magnitude * ToCenter.magnitude - Along * Along;
            if (Along < 0 || Miss > Radius * Radius) return null;
            return Along - (float)Math.Sqrt(Radius * Radius - Miss);
        }

        internal override Vector2 Closest(Vector2 Point)
        {
            Vector2 Out = Point - Center;
            return Out.magnitude <= Radius ? Point : Center + Out / Out.magnitude * Radius;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        static IEnumerable<Collider2D> Colliders(int Mask) =>
            EngineHost.Live<Collider2D>().Where(c => c.enabled && (Mask & (1 << c.gameObject.layer)) != 0);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 Unit = direction / direction.magnitude;
            RaycastHit2D Best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D Part in Colliders(layerMask))
            {
                float? At = Part.Enter(origin, Unit);
                if (At.HasValue && At.Value <= distance && At.Value < Best.distance)
                {
                    Best = new RaycastHit2D { collider = Part, distance = At.Value, point = origin + Unit * At.Value };
                }
            }
            return Best.collider == null ? new RaycastHit2D() : Best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) =>
            (end - start).magnitude < 1e-6f ? Raycast(start, Vector2.right, 0, layerMask) : Raycast(start, end - start, (end - start).magnitude, layerMask);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => Vector2.Distance(c.Closest(point), point) <= radius)
                .OrderBy(c => Vector2.Distance(c.Closest(point), point)).ToArray();

        static bool Touch(Collider2D A, Collider2D B)
        {
            Vector2 OnB = B.Closest(A.Center), OnA = A.Closest(OnB);
            return Vector2.Distance(OnA, OnB) < 1e-4f || Vector2.Distance(B.Closest(OnA), OnA) < 1e-4f;
        }

        // Sends OnCollisionEnter2D to both objects when a collider of a non-kinematic body starts
        // touching another collider.
        internal static void SendCollisions(HashSet<(Collider2D, Collider2D)> Touching)
        {
            Collider2D[] All = Colliders(-1).ToArray();
            HashSet<(Collider2D, Collider2D)> Now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D Moving in All.Where(c => c.GetComponent<Rigidbody2D>() is Rigidbody2D Body && !Body.isKinematic))
            {
                foreach (Collider2D Other in All)
                {
                    if (Other.gameObject != Moving.gameObject && Touch(Moving, Other) && !Now.Contains((Other, Moving)))
                    {
                        Now.Add((Moving, Other));
                    }
                }
            }
            foreach ((Collider2D A, Collider2D B) in Now.Where(p => !Touching.Contains(p) && !Touching.Contains((p.Item2, p.Item1))).ToArray())
            {
                A.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = B }, SendMessageOptions.DontRequireReceiver);
                B.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = A }, SendMessageOptions.DontRequireReceiver);
            }
            Touching.Clear();
            Touching.UnionWith(Now);
        }
    }
}
