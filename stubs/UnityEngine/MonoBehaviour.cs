// Stand-in for the Unity engine (not the engine): script components, coroutines and timed calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's coroutine and timed-call API. Coroutines are started and stopped through
    /// Engine. Invoke and InvokeRepeating only add a timed call to the component's list, with a
    /// repeat of -1 marking a single call. The string overloads of StartCoroutine call the named
    /// method and start nothing when it returns no enumerator.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSecondsRealtime(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    /// <summary>Something a coroutine can wait on until it is done (downloads, loads).</summary>
    public interface IEngineAsync
    {
        bool isDone { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal object m_waitFor;
        internal float m_resumeAt;
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal readonly List<Engine.TimedCall> m_invokes = new List<Engine.TimedCall>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Engine.CallMethod(this, methodName, value) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_coroutines.Where(c => c.m_stack.Contains(routine)).ToList()) Engine.StopCoroutine(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutine(routine); }
        public void StopCoroutine(string methodName) { foreach (var c in m_coroutines.Where(c => c.m_methodName == methodName).ToList()) Engine.StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in m_coroutines.ToList()) Engine.StopCoroutine(c); }

        public void Invoke(string methodName, float time) { m_invokes.Add(new Engine.TimedCall { method = methodName, at = Time.time + time, repeat = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { m_invokes.Add(new Engine.TimedCall { method = methodName, at = Time.time + time, repeat = repeatRate }); }
        public void CancelInvoke() { m_invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking() { return m_invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_invokes.Any(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
