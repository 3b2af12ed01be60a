// Stand-in for UnityEngine's Camera (engine stand-in; orthographic screen/world maths, no rendering).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic here, whereas a Camera added in Unity starts as perspective;
        /// the maths below always uses orthographicSize, and fieldOfView only shows in ShowState.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        // Normalized viewport rect on the screen.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        float aspect => pixelRect.width / pixelRect.height;

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        // z of the result is the camera's z plus the given depth (the camera looks along +z, unrotated).
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (2f * position.x - 1f) * orthographicSize * aspect,
                c.y + (2f * position.y - 1f) * orthographicSize, c.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector3 c = transform.position;
            return new Vector3(r.x + ((position.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * r.width,
                r.y + ((position.y - c.y) / orthographicSize + 1f) / 2f * r.height, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The ray starts at the camera's own z, not on the near clip plane as in Unity.
            pos.z = 0f;
            return new Ray(ScreenToWorldPoint(pos), new Vector3(0f, 0f, 1f));
        }

        internal override string ShowState() =>
            "camera " + (orthographic ? "size=" + ComponentShow.F(orthographicSize) : "fov=" + ComponentShow.F(fieldOfView))
            + (rect.x != 0f || rect.y != 0f || rect.width != 1f || rect.height != 1f
                ? $" rect=({ComponentShow.F(rect.x)},{ComponentShow.F(rect.y)},{ComponentShow.F(rect.width)},{ComponentShow.F(rect.height)})" : "")
            + ComponentShow.Off(this);
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        internal override string ShowState() =>
            "canvas " + renderMode + (worldCamera != null ? " camera=" + worldCamera.name : "") + ComponentShow.Off(this);
    }
}
