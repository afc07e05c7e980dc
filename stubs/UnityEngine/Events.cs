// Stand-in for the Unity engine (not the engine): events that hold their listeners and call them in order, the
// persistent ones (held by a scene or prefab) first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_listeners = new List<Delegate>();
        // The calls a scene or prefab holds (Engine.AddPersistentListener): copied with the object, run before the others.
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() { m_listeners.Clear(); }
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToList())
                if (call.m_Target != null)
                    try { call.m_Target.GetType().GetMethod(call.m_MethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(call.m_Target, null); }
                    catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    [Serializable]
    internal class PersistentCall { public Object m_Target; public string m_MethodName; }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (var d in m_listeners.ToList()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }
        /// <summary>
        /// The one-, two- and three-argument events run no persistent calls in this stub, unlike
        /// Unity, which runs them as well.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (var d in m_listeners.ToList()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in m_listeners.ToList()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { m_listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var d in m_listeners.ToList()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}
