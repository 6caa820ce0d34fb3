// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, with the script lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy)
                {
                    if (value)
                        mb.Enabled();
                    else
                        mb.Disabled();
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of every script. The stand-in calls its messages by name, as the engine does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake", null);
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy)
                Enabled();
        }

        internal void Enabled()
        {
            PlayerLoop.Track(this);
            CallMessage("OnEnable", null);
        }

        internal void Disabled()
        {
            CallMessage("OnDisable", null);
        }

        internal bool CallMessage(string methodName, object value)
        {
            MethodInfo method = FindMethod(GetType(), methodName, value != null);
            if (method == null)
                return false;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                object result = method.Invoke(this, args);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // included, whereas Unity runs Start as a coroutine but not Awake.
                if (result is Task task)
                    task.ContinueWith(t => Debug.LogException(t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
                else if (result is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name, withArgument), out MethodInfo found))
                    return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
                    found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
                }
                _methods[(type, name, withArgument)] = found;
                return found;
            }
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.IsInvoking(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = FindMethod(GetType(), methodName, false);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopCoroutines(this, c => c.methodName == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
