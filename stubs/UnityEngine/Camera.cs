// Stand-in for the Unity engine: an orthographic camera and its screen mapping.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The viewport on the screen, 0 to 1 with y from the bottom.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        float halfWidth { get { return orthographicSize * rect.width * Screen.width / (rect.height * Screen.height); } }

        /// <summary>
        /// Always maps as an orthographic camera; a Unity camera is perspective unless it is set to
        /// orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((rect.x + rect.width * (0.5f + local.x / (2f * halfWidth))) * Screen.width,
                (rect.y + rect.height * (0.5f + local.y / (2f * orthographicSize))) * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = ((position.x / Screen.width - rect.x) / rect.width - 0.5f) * 2f * halfWidth;
            float y = ((position.y / Screen.height - rect.y) / rect.height - 0.5f) * 2f * orthographicSize;
            return new Ray(transform.position + transform.rotation * new Vector3(x, y, 0f), transform.rotation * Vector3.forward);
        }
    }
}
