// Stand-in for Unity's physics components (UnityEngine): Rigidbody, Collider, BoxCollider, CapsuleCollider; plain state, no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        // The forces given by AddForceAtPosition, kept for the host part to read (nothing moves).
        public List<(Vector3 force, Vector3 position, ForceMode mode)> Forces { get; } = new List<(Vector3, Vector3, ForceMode)>();
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => Forces.Add((force, position, mode));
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

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }
}
