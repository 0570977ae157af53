// Stand-in for the game engine: the physics step, with gravity, boxes that bodies stand on, and contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        private HashSet<BoxCollider> _contacts = new HashSet<BoxCollider>();

        /// <summary>Moves each body; one that comes down into a box without a body stands on it; ended contacts exit before new ones enter.</summary>
        internal static void Simulate()
        {
            List<GameObject> live = GameObject._all.Where(g => g.Live).ToList();
            List<BoxCollider> boxes = live.Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null).ToList();
            foreach (Rigidbody body in live.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null && b.GetComponent<BoxCollider>() != null))
            {
                BoxCollider own = body.GetComponent<BoxCollider>();
                Transform t = body.transform;
                body.velocity.y -= 9.81f * Time.deltaTime;
                t.position += body.velocity * Time.deltaTime;
                var contacts = new HashSet<BoxCollider>();
                foreach (BoxCollider box in boxes.Where(b => b != own && own.Overlaps(b)))
                {
                    // Only a box without a Rigidbody stops a falling body, and only vertically, so
                    // bodies pass through each other; Unity's solver also pushes two rigidbodies
                    // apart.
                    if (box.GetComponent<Rigidbody>() == null && body.velocity.y <= 0f)
                    {
                        t.position = new Vector3(t.position.x, box.transform.position.y + (box.size.y + own.size.y) / 2f, t.position.z);
                        body.velocity.y = 0f;
                    }
                    contacts.Add(box);
                }
                foreach (BoxCollider box in body._contacts.Except(contacts)) body.Tell("OnCollisionExit", box);
                foreach (BoxCollider box in contacts.Except(body._contacts)) body.Tell("OnCollisionEnter", box);
                body._contacts = contacts;
            }
        }

        private void Tell(string message, BoxCollider other)
        {
            foreach (Component component in gameObject._components.ToList()) component.Send(message, new Collision { gameObject = other.gameObject });
        }
    }

    public class BoxCollider : Component
    {
        /// <summary>The host's side: the box's size, centred on its object.</summary>
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            const float touch = 0.0001f;
            // Boxes are compared as axis-aligned, ignoring rotation, unlike Unity's oriented box
            // colliders.
            return System.Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2f - touch
                && System.Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2f - touch
                && System.Math.Abs(a.z - b.z) < (size.z + other.size.z) / 2f - touch;
        }
    }

    public class Collision
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
    }
}
