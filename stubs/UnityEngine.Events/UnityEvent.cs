// Stand-in for Unity: events whose persistent listeners (what a scene or prefab file holds) are
// serialized, so that a copy made by Instantiate calls the copy's own targets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public Object objectArgument;
        public int intArgument;

        internal void Invoke(object dynamicArgument)
        {
            var methods = target.GetType().GetMethods().Where(m => m.Name == methodName);
            var method = methods.First(m => m.GetParameters().Length == (hasArgument || dynamicArgument != null ? 1 : 0));
            object argument = hasArgument ? (objectArgument != null ? objectArgument : intArgument) : dynamicArgument;
            method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized] protected List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>What the inspector stores: a call to a public method of a scene or prefab object.</summary>
        public void AddPersistentListener(Delegate call, object argument = null) => persistentCalls.Add(new PersistentCall
        {
            target = (Object)call.Target,
            methodName = call.Method.Name,
            hasArgument = argument != null,
            objectArgument = argument as Object,
            intArgument = argument is int i ? i : 0,
        });

        protected void InvokeAll(object argument)
        {
            foreach (var call in persistentCalls)
                call.Invoke(argument);
            foreach (var call in runtimeCalls.ToList())
                call.DynamicInvoke(argument == null ? null : new[] { argument });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtimeCalls.Add(call);

        public void Invoke() => InvokeAll(null);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtimeCalls.Add(call);

        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
