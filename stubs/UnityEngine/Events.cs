// Stand-in for the Unity engine: UnityEngine.Events, the listener lists behind UI callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>The listeners the prefab holds: a public method of a component, called with the prefab's argument or its parameters' defaults, before the others; Instantiate points them at the copy's component.</summary>
        internal readonly List<(Object target, MethodInfo method, object[] arguments)> persistent = new List<(Object, MethodInfo, object[])>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>Calls each listener in order; one that throws is logged and the rest still run.</summary>
        protected void Call(Action<Delegate> call)
        {
            IEnumerable<Action> calls = persistent.Where(p => p.target)
                .Select(p => (Action)(() => p.method.Invoke(p.target, p.arguments)))
                .Concat(listeners.Select(l => (Action)(() => call(l))));
            foreach (Action listener in calls.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => Call(l => ((UnityAction)l)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(l => ((UnityAction<T0>)l)(arg0));
    }
}
