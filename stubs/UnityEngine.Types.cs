// Stand-in for the Unity engine's values, components, physics, rendering, input and platform
// (UnityEngine). Components keep their values; Raycast hits sphere colliders; nothing is drawn:
// Graphics.Blit notes on the destination what it was drawn from and with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>Equal when closer than 1e-5, as in Unity.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public enum KeyCode { Escape }

    /// <summary>The host sets the pointer and keys; GetKeyDown is true for the one frame it was set.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static KeyCode? keyDown;

        /// <summary>
        /// Only button 0 can read as held here, unlike Unity, where buttons 1 and 2 report their
        /// own state.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera on any active object is taken, whatever its tag, unlike Unity, where
        /// Camera.main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.Active.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A simple orthographic projection: a 1080 x 1920 screen, 100 pixels a unit around
        /// the camera, looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position + new Vector3((position.x - 540) / 100, (position.y - 960) / 100, 0), new Vector3(0, 0, 1));
    }

    public class Collider : Component
    {
        /// <summary>The distance along the ray to this collider's surface, if it is hit.</summary>
        internal virtual float? Cast(Ray ray) => null;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override float? Cast(Ray ray)
        {
            var offset = ray.origin - (transform.position + center);
            float b = Vector3.Dot(offset, ray.direction), disc = b * b - Vector3.Dot(offset, offset) + radius * radius;
            return disc >= 0 && -b - MathF.Sqrt(disc) >= 0 ? -b - MathF.Sqrt(disc) : null;
        }
    }

    /// <summary>Keeps its shape; rays are not cast against it.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest collider within maxDistance on a layer in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var nearest = Host.Active.Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.GetComponents<Collider>())
                .Select(c => c.Cast(ray)).Where(d => d <= maxDistance).Min();
            hit = new RaycastHit { point = ray.origin + ray.direction * (nearest ?? 0) };
            return nearest != null;
        }
    }

    public class Cloth : Component
    {
        bool on = true;
        public float stretchingStiffness, bendingStiffness, damping, clothSolverFrequency;

        /// <summary>Turning the cloth on again restarts its simulation, which is printed.</summary>
        public bool enabled
        {
            get => on;
            set
            {
                if (value && !on)
                    Debug.Log($"Cloth on {gameObject.name} restarts: {this}");
                on = value;
            }
        }

        public override string ToString() => $"stretching {stretchingStiffness:F2}, bending {bendingStiffness:F2}, damping {damping:F2}, solver {clothSolverFrequency}";
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public Texture blitSource;
        public Material blitMaterial;
    }

    public class Shader : Object
    {
        /// <summary>
        /// A new shader is returned for any name, never null, unlike Unity, where Shader.Find gives
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public readonly Shader shader;
        readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        readonly SortedSet<string> keywords = new SortedSet<string>();

        public Material(Shader shader) => this.shader = shader;

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public override string ToString() =>
            shader?.name + string.Concat(values.Select(v => $" {v.Key}={v.Value}").Concat(keywords.Select(k => " " + k)));
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            dest.blitSource = source;
            dest.blitMaterial = mat;
        }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        /// <summary>From the system's language setting, LANG: a Russian one gives Russian.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

        public static void Quit()
        {
            // Only Host.quit is set: the process goes on until the host's loops check the flag,
            // unlike a Unity player, which quits.
            Debug.Log("Application quits");
            Host.quit = true;
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Debug.Log("Opening " + url);
    }

    /// <summary>Kept in a plain file, key=value a line, at PLAYERPREFS_FILE or in the home folder.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".physics-ball-prefs");
        static readonly Dictionary<string, int> values = File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // The file is rewritten on each SetInt, unlike Unity, which writes PlayerPrefs to disk
            // on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>A plain Android device: UnityPlayer's currentActivity runs runOnUiThread at once, and a
    /// Toast made by makeText prints its text when shown.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread")
                ((AndroidJavaRunnable)args[0])();
            else if (className == "android.widget.Toast" && methodName == "show")
                Debug.Log("Toast: " + this.args[1]);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, object> statics = new Dictionary<string, object>
        {
            ["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("android.app.Activity"),
            ["android.widget.Toast.LENGTH_SHORT"] = 0,
        };

        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) => (T)statics[className + "." + fieldName];

        public T CallStatic<T>(string methodName, params object[] args) where T : AndroidJavaObject =>
            methodName == "makeText" ? (T)new AndroidJavaObject(className, args) : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string active;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene again.</summary>
        public static void LoadScene(string sceneName)
        {
            // The scene is rebuilt within this call, unlike Unity, where a LoadScene in single
            // mode completes in the next frame.
            active = sceneName;
            Host.Load(sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Toggle : Behaviour
    {
        public bool isOn = true;
    }
}
