// Stand-in for UnityEngine (the Unity engine, not rebuilt): MonoBehaviour (game scripts; their Unity messages
// are found by name and called by EngineLoop) with coroutines, and the yield instructions coroutines wait on.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield now; EngineLoop resumes it every frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Begin(routine, methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (m_destroyed || !gameObject.activeInHierarchy || gameObject.m_isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            EngineLoop.s_coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in EngineLoop.s_coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, this) && co.m_methodName == methodName) co.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineLoop.s_coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, this) && co.m_routine == routine) co.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (!ReferenceEquals(routine, null) && ReferenceEquals(routine.m_owner, this)) routine.Stop();
        }

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run on top of their parent).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal int m_yieldFrame;       // frame of the last yield; resumes in a later frame
        internal double m_waitUntil;     // scaled time for WaitForSeconds
        internal Coroutine m_waitFor;    // another coroutine to finish

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
        }
    }

    // Waits while keepWaiting is true (EngineLoop runs it as a nested enumerator that yields null).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
