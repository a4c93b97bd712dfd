// Stand-in for the Unity engine: box colliders and the character controller's move.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A box of size around its object's position; a box that reaches below the ground plane y = 0
    /// counts as standing on it.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;

        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other, Vector3 at)
        {
            var d = at - other.transform.position;
            return Math.Abs(d.x) * 2 < size.x + other.size.x
                && Math.Abs(Math.Max(at.y, size.y / 2) - Math.Max(other.transform.position.y, other.size.y / 2)) * 2 < size.y + other.size.y
                && Math.Abs(d.z) * 2 < size.z + other.size.z;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by speed.x and speed.z times deltaTime and stands the box on the ground plane y = 0.
        /// A solid collider that the box would newly overlap stops the move and is sent to this
        /// object's scripts as OnControllerColliderHit; triggers that the box starts or stops
        /// overlapping get OnTriggerEnter or OnTriggerExit with this collider.
        /// </summary>
        public void SimpleMove(Vector3 speed)
        {
            var from = transform.position;
            var to = new Vector3(from.x + speed.x * Time.deltaTime, size.y / 2, from.z + speed.z * Time.deltaTime);
            var others = Host.objects.Where(o => o.activeInHierarchy && o != gameObject)
                .SelectMany(o => o.components.OfType<Collider>()).ToList();

            var blocker = others.FirstOrDefault(c => !c.isTrigger && Overlaps(c, to) && !Overlaps(c, from));
            if (blocker != null) {
                gameObject.Send("OnControllerColliderHit", new ControllerColliderHit { collider = blocker });
                return;
            }

            transform.position = to;
            foreach (var trigger in others.Where(c => c.isTrigger)) {
                bool inside = Overlaps(trigger, to);
                if (inside != Overlaps(trigger, from)) {
                    trigger.gameObject.Send(inside ? "OnTriggerEnter" : "OnTriggerExit", this);
                }
            }
        }
    }
}
