// Stand-in for the Unity engine: time, screen, input, layers, assets, sound, attributes and scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }

    public static class Input
    {
        internal static bool down, held, up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class LayerMask
    {
        // Unity's built-in layers and the two that the game's project settings add.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Pin Cube", "Pin Cube Dead" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    // Blank placeholders for the game's art and sounds: only a name.
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    // The sound device: it prints each clip played and keeps a record of them.
    public class AudioSource : Behaviour
    {
        public static readonly List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            string sound = clip == null ? "(no clip)" : clip.name;
            played.Add(sound);
            Console.WriteLine("sound {0} at volume {1}", sound, volumeScale);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes asked for; no other scene is there to load.
        public static readonly List<string> requested = new List<string>();

        public static void LoadSceneAsync(string sceneName) { requested.Add(sceneName); }
    }
}
