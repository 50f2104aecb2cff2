// Stand-in for the Unity engine's host side, not Unity's API: the example and the tests build a
// scene, step its frames and feed the mouse through this class.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // Destroys every object of the scene, so that a new one can be built.
        public static void Clear()
        {
            objects.ToList().ForEach(Object.Destroy);
            Time.timeScale = 1f;
            Input.down = Input.held = Input.up = false;
            AudioSource.played.Clear();
            SceneManager.requested.Clear();
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Press(Vector3 position)
        {
            Input.mousePosition = position;
            Input.down = Input.held = true;
        }

        public static void Move(Vector3 position) { Input.mousePosition = position; }

        public static void Release()
        {
            Input.held = false;
            Input.up = true;
        }

        // One frame: Start, physics and collisions, Update, then LateUpdate.
        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour script in Scripts().Where(s => s.started)) script.Send("Update");
            foreach (MonoBehaviour script in Scripts().Where(s => s.started)) script.Send("LateUpdate");
            Input.down = Input.up = false;
        }

        // Enabled scripts on active objects, checked as each one's turn comes.
        static IEnumerable<MonoBehaviour> Scripts()
        {
            return objects.ToList().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>()
                .Where(s => s.enabled && !s.destroyed && s.gameObject.activeSelf);
        }
    }
}
