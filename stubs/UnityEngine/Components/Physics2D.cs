// Stand-in for UnityEngine's Collider2D, BoxCollider2D, Physics2D and RaycastHit2D (engine stand-in; a 2D point-in-box test, no physics).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public Vector2 offset { get; set; }

        // The box in world space from the transform's position and scale (rotation ignored).
        internal bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            return Mathf.Abs(point.x - (p.x + offset.x * s.x)) <= Mathf.Abs(size.x * s.x) / 2f
                && Mathf.Abs(point.y - (p.y + offset.y * s.y)) <= Mathf.Abs(size.y * s.y) / 2f;
        }

        internal override string ShowState() => "box" + ComponentShow.Off(this);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // The ray is taken as a point at its origin (the game casts along the camera's axis): the
        // first enabled box collider on an active object that contains it is hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
                if (box.enabled && box.gameObject.activeInHierarchy && box.Contains(origin))
                    return new RaycastHit2D { collider = box };
            return new RaycastHit2D();
        }
    }
}
