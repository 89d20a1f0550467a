// Stand-in for the Unity engine's object model and player loop (UnityEngine). Unity is not on this
// machine: this runs the game's scripts by the Unity rules they rely on (messages by name, Awake,
// Start, Update, coroutines, LateUpdate, OnRenderImage, destroyed objects equal to null, prefabs,
// DontDestroyOnLoad). Nothing is drawn. Host is the host's side: it builds scenes and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// GetComponent looks only at the components list, which the constructor never adds the
    /// Transform to, so GetComponent&lt;Transform&gt;() gives null here unlike Unity, which returns
    /// the object's Transform.
    /// </summary>
    public enum HideFlags { None, DontSave }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Copies a GameObject with new components of the same types and their fields; the copy wakes at once.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = original.transform.position;
            // Only this object's own components are copied: children are not cloned as Unity
            // clones the whole hierarchy. MemberwiseClone also leaves fields pointing at the
            // original's objects, where Unity remaps references inside the copied hierarchy.
            foreach (var c in original.components)
            {
                var k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            Host.Wake();
            return copy;
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to the components here, unlike Unity, which
        /// calls OnDestroy on each destroyed component.
        /// </summary>
        public static void DestroyImmediate(GameObject obj)
        {
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            Host.objects.Remove(obj);
            Host.objects.Where(o => ReferenceEquals(o.transform.parent?.gameObject, obj)).ToList().ForEach(DestroyImmediate);
        }

        public static void DestroyImmediate(Material material) => material.destroyed = true;

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Host.Active.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, active = true;
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Host.Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Host.Wake();
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    /// <summary>Positions are world positions; a parent only makes a child inactive with it.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, then on in each frame's coroutine pass.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Host.Routine { owner = this, body = routine };
            if (Host.Step(r))
                Host.routines.Add(r);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, unlike Unity, where it is the measured length of the
        /// last frame; WaitForSeconds and Time.time share this 60 frames per second.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => Host.frame / 60f;
    }

    public static class Host
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double at; }

        /// <summary>Builds the named scene's objects; Awake follows once the whole scene is built.</summary>
        public static Action<string> BuildScene;
        public static bool quit;
        public static readonly RenderTexture cameraImage = new RenderTexture { name = "camera image" };
        public static readonly RenderTexture screen = new RenderTexture { name = "screen" };
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int frame;
        static bool loading;

        public static List<GameObject> Active => objects.Where(o => o.activeInHierarchy).ToList();

        /// <summary>Takes an object out of the scene: it is a prefab, whose own scripts never run.</summary>
        public static void MakePrefab(GameObject prefab) => objects.Remove(prefab);

        internal static void Load(string scene)
        {
            objects.Where(o => !o.kept).ToList().ForEach(Object.DestroyImmediate);
            loading = true;
            BuildScene(scene);
            loading = false;
            Wake();
        }

        internal static void Wake()
        {
            for (int i = 0; !loading && i < objects.Count; i++)
                if (objects[i].activeInHierarchy)
                    foreach (var c in objects[i].components.Where(c => !c.awoken).ToList())
                    {
                        c.awoken = true;
                        Send(c, "Awake");
                    }
        }

        /// <summary>One frame: Start where due, Update, coroutines, LateUpdate, then the main camera's OnRenderImage.</summary>
        public static void Frame()
        {
            frame++;
            Each(b =>
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            });
            Each(b => Send(b, "Update"));
            foreach (var r in routines.ToList())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || frame >= r.at - 1e-6 && !Step(r))
                    routines.Remove(r);
            Each(b => Send(b, "LateUpdate"));
            var camera = Camera.main;
            camera?.gameObject.components.ForEach(c => Send(c, "OnRenderImage", cameraImage, screen));
            Input.keyDown = null;
        }

        static void Each(Action<MonoBehaviour> act)
        {
            foreach (var o in objects.ToList())
                foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                    if (b.enabled && b.awoken && !b.destroyed && o.activeInHierarchy)
                        act(b);
        }

        /// <summary>Steps a routine; false once it has ended. A thrown exception is logged and ends it, as in Unity.</summary>
        internal static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            r.at = frame + (r.body.Current is WaitForSeconds w ? w.seconds * 60 : 1);
            return true;
        }

        static void Send(Component c, string message, params object[] args)
        {
            var method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class PropertyAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class SpaceAttribute(float height = 8) : PropertyAttribute { public readonly float height = height; }
    public sealed class HeaderAttribute(string header) : PropertyAttribute { public readonly string header = header; }
    public sealed class TooltipAttribute(string tooltip) : PropertyAttribute { public readonly string tooltip = tooltip; }
    public sealed class RangeAttribute(float min, float max) : PropertyAttribute { public readonly float min = min, max = max; }
    public sealed class RequireComponent(Type type) : Attribute { public readonly Type type = type; }
    public sealed class AddComponentMenu(string menuName) : Attribute { public readonly string menuName = menuName; }
}
