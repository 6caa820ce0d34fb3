// Stand-in for the Unity engine: GameObject, the node of the object tree that holds components and
// drives their lifecycle (Awake and OnEnable on activation, OnDisable on deactivation).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    /// <summary>
    /// An object of the scene: a transform, components, an active flag and a tag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        /// <summary>False for prefab assets and for copies being built: no lifecycle calls.</summary>
        internal bool live;
        internal bool keptOnLoad;
        internal string sceneName;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = (Transform)CreateComponent(typeof(RectTransform));
            if (live)
                GoLive();
        }

        internal void GoLive()
        {
            live = true;
            sceneName = SceneManagement.SceneManager.activeSceneName;
            PlayerLoop.Register(this);
        }

        public bool activeSelf => _activeSelf;

        /// <summary>The engine's older name for activeSelf and SetActive; a prefab line sets it for a prefab saved inactive.</summary>
        public bool active
        {
            get { return activeSelf; }
            set { SetActive(value); }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy)
                Activate();
            else if (was && !activeInHierarchy)
                Deactivate();
        }

        /// <summary>Awake (once) and OnEnable for this object and its active children.</summary>
        internal void Activate()
        {
            if (!live || destroyed)
                return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Wake();
            foreach (Transform child in transform.Children())
                if (child.gameObject.activeSelf)
                    child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            if (!live)
                return;
            foreach (Transform child in transform.Children())
                if (child.gameObject.activeSelf)
                    child.gameObject.Deactivate();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    PlayerLoop.StopCoroutines(mb, null);
                    if (mb.enabled)
                        mb.Disabled();
                }
        }

        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            Component c = CreateComponent(componentType);
            if (live && activeInHierarchy && c is MonoBehaviour mb)
                mb.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children())
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                received |= mb.CallMessage(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The active object of this name, or at this path of names.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go.name == name || (name.Contains("/") && ("/" + go.transform.Path()).EndsWith("/" + name.TrimStart('/'))))
                    return go;
            }
            return null;
        }
    }
}
