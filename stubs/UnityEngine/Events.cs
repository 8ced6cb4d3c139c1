// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with Inspector and runtime listeners).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase : ISerializedCopy
    {
        // Inspector listeners: copied by Instantiate, pointed at the copy. Runtime listeners are not copied, as in Unity.
        internal class Persistent { public Object Target; public string Method; public string Argument; }
        internal List<Persistent> m_persistent = new List<Persistent>();
        internal List<Delegate> m_calls = new List<Delegate>();

        public void AddPersistentListener(Object target, string method, string argument)
        {
            m_persistent.Add(new Persistent { Target = target, Method = method, Argument = argument });
        }
        public int GetPersistentEventCount() { return m_persistent.Count; }
        public void RemoveAllListeners() { m_calls.Clear(); }

        public object CopyWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.m_persistent = m_persistent.Select(p => new Persistent { Target = remap(p.Target), Method = p.Method, Argument = p.Argument }).ToList();
            return copy;
        }

        protected void Call(object[] args)
        {
            foreach (var p in m_persistent.ToArray())
            {
                if (!p.Target) continue;
                var ms = p.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == p.Method).ToList();
                MethodInfo mi = p.Argument != null ? ms.FirstOrDefault(m => m.GetParameters().Length == 1)
                    : ms.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (mi == null) { Debug.LogError("no method " + p.Method + " on " + p.Target.name); continue; }
                object[] a = mi.GetParameters().Length == 0 ? null
                    : p.Argument != null ? new[] { View.Parse(p.Argument, mi.GetParameters()[0].ParameterType, null) } : args;
                Engine.Safe(() => mi.Invoke(p.Target, a));
            }
            foreach (var d in m_calls.ToArray()) Engine.Safe(() => d.DynamicInvoke(args));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void Invoke() { Call(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
        public void Invoke(T0 arg0) { Call(new object[] { arg0 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(new object[] { arg0, arg1 }); }
    }
}
