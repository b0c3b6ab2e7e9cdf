// Stand-in for the rest of the Unity engine API the scripts call (UnityEngine, UnityEngine.AI,
// UnityEngine.SceneManagement, UnityEngine.UI): not Unity's code. Values and services work;
// renderers, media and physics hold state only, and the host drives input and physics messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    // Holds Euler angles in degrees.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
        public override string ToString() { return eulerAngles.ToString(); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at the host's step here, whereas Unity's deltaTime varies with each frame's real
        /// duration.
        /// </summary>
        public static float deltaTime { get { return EngineHost.Step; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    // Set by the host, as each build of the game carries its own.
    public static class Application
    {
        public static string productName { get; set; } = "";
        public static string identifier { get; set; } = "";
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "PlayerAni" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            values.TryGetValue(key, out object v);
            return v is float f ? f : v is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    // The assets the host registered under each path.
    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.resources.TryGetValue(path, out Object o) ? o : null; }
        public static Object Load(string path, Type systemTypeInstance) { return systemTypeInstance.IsInstanceOfType(Load(path)) ? Load(path) : null; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "white" };
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        Material[] shared = new Material[1];

        /// <summary>
        /// Reading material returns the stored Material itself, whereas Unity's getter gives this
        /// renderer its own copy first.
        /// </summary>
        public Material material { get { return shared[0]; } set { shared[0] = value; } }

        // The getter hands out a copy; only setting the array changes the renderer.
        public Material[] materials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public readonly SortedDictionary<int, float> blendShapeWeights = new SortedDictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
        public float GetBlendShapeWeight(int index) { return blendShapeWeights.TryGetValue(index, out float w) ? w : 0f; }
    }

    // Keeps the parameters and triggers set, in the order set.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true after Play until Stop, as no clip length is tracked; in Unity it
        /// turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public static class GUI
    {
        public static Color color = Color.white;

        /// <summary>
        /// Draws nothing here; Unity draws the texture during OnGUI.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// Reports true unless set, whereas Unity reports whether the agent is actually placed on a
        /// NavMesh.
        /// </summary>
        public bool isOnNavMesh { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Loading a scene changes the active scene's name; the objects stay.
    public static class SceneManager
    {
        static string active = "";

        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { active = sceneName; }
        /// <summary>
        /// Returns nothing and switches at once here, whereas Unity returns an AsyncOperation and
        /// finishes loading over later frames.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) { active = sceneName; }
    }
}

namespace UnityEngine.UI
{
    // Unity's UI package is not used by the scripts beyond its namespace.
    internal static class Placeholder { }
}
