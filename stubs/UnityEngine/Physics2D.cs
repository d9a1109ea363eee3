// Stand-in for the Unity engine, written from its callers: 2D bodies and colliders as boxes, moved one axis
// after the other, stopped by the tiles of a tilemap that has a TilemapCollider2D, and told of new contacts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None, FreezeRotation }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        /// <summary>
        /// Rotation is frozen by default here; in Unity a new Rigidbody2D has no constraints.
        /// </summary>
        public RigidbodyConstraints2D constraints = RigidbodyConstraints2D.FreezeRotation;
        public float angularDrag = 0.05f;
        internal Vector2 force;
        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal (Vector2 min, Vector2 max) Box
        {
            get
            {
                var half = new Vector2(size.x * transform.localScale.x / 2f, size.y * transform.localScale.y / 2f);
                Vector2 centre = transform.position;
                return (centre - half, centre + half);
            }
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static HashSet<(GameObject, GameObject)> Contacts = new HashSet<(GameObject, GameObject)>();

        internal static void Step()
        {
            float dt = Time.deltaTime;
            HashSet<(GameObject, GameObject)> before = Contacts;
            Contacts = new HashSet<(GameObject, GameObject)>();
            List<GameObject> active = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
            List<Tilemap> solid = active.Where(o => o.GetComponent<TilemapCollider2D>()).Select(o => o.GetComponent<Tilemap>()).ToList();
            foreach (Rigidbody2D body in active.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b).ToList())
            {
                body.velocity += (body.force + gravity * body.gravityScale) * dt;
                body.force = new Vector2(0f, 0f);
                Collider2D collider = body.GetComponent<Collider2D>();
                for (int axis = 0; axis < 2; axis++)
                {
                    Vector3 from = body.transform.position;
                    (Vector2 min, Vector2 max) boxBefore = collider ? collider.Box : default;
                    if (axis == 0) body.transform.position.x += body.velocity.x * dt; else body.transform.position.y += body.velocity.y * dt;
                    Tilemap struck = collider ? solid.FirstOrDefault(map => map.Strikes(collider.Box, boxBefore)) : null;
                    if (struck)
                    {
                        Touch(before, body.gameObject, struck.gameObject);
                        body.transform.position = from;
                        if (axis == 0) body.velocity.x = 0f; else body.velocity.y = 0f;
                    }
                }
            }
            List<Collider2D> colliders = active.Select(o => o.GetComponent<Collider2D>()).Where(c => c).ToList();
            for (int a = 0; a < colliders.Count; a++)
            {
                for (int b = a + 1; b < colliders.Count; b++)
                {
                    var (minA, maxA) = colliders[a].Box;
                    var (minB, maxB) = colliders[b].Box;
                    // Overlapping colliders are only reported, never pushed apart, unlike Unity,
                    // which separates colliding bodies; only tilemap cells stop motion here.
                    if (minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y)
                    {
                        Touch(before, colliders[a].gameObject, colliders[b].gameObject);
                    }
                }
            }
        }

        // Both sides get OnCollisionEnter2D when a contact starts: it is new in this step and was not there in the step before.
        static void Touch(HashSet<(GameObject, GameObject)> before, GameObject a, GameObject b)
        {
            if (Contacts.Add((a, b)) && Contacts.Add((b, a)) && !before.Contains((a, b)))
            {
                Tell(a, b);
                Tell(b, a);
            }
        }

        static void Tell(GameObject target, GameObject other)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(script, "OnCollisionEnter2D", new Collision2D { gameObject = other });
            }
        }
    }
}
