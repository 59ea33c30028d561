// Stand-in for UnityEngine.Events (Unity engine): UnityEvent with persistent (view-bound) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // Persistent calls come from a view binding: a method on a target object, called with the binding's constant
        // argument (args), or with the event's own argument when the binding gives none and the method takes one.
        internal readonly List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();

        internal void AddPersistent(Object target, MethodInfo method, object[] args = null) => persistent.Add((target, method, args));

        protected void InvokePersistent(params object[] dynamicArgs)
        {
            foreach ((Object target, MethodInfo method, object[] args) in persistent.ToArray())
            {
                if (target)
                {
                    try
                    {
                        method.Invoke(target, args ?? (method.GetParameters().Length == 0 ? null : dynamicArgs));
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        // Copy for Instantiate: persistent calls are kept (targets remapped), runtime listeners are not serialized.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach ((Object target, MethodInfo method, object[] args) in persistent)
            {
                copy.persistent.Add((target != null && map.TryGetValue(target, out Object t) ? t : target, method, args));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        /// <summary>
        /// Runtime listeners can only be added in this stub; Unity's UnityEvent also has
        /// RemoveListener and RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
