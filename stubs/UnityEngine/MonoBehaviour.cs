// Stand-in for the engine's (UnityEngine) MonoBehaviour and coroutines: nested coroutines,
// WaitForSeconds on scaled time, start and stop by name, stop all.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        /// <summary>
        /// A name with no matching parameterless method throws here when the null MethodInfo is
        /// invoked; Unity instead logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.name == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly string name;
        internal bool done;
        object wait;
        float until;
        int frame;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { this.owner = owner; this.routine = routine; this.name = name; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine(owner, routine, name);
            owner.coroutines.Add(c);
            all.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            all.Remove(this);
        }

        bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= until;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                default: return Engine.frameCount > frame;
            }
        }

        void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Fail(owner, e); more = false; }
            if (!more) { Stop(); return; }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForSeconds s) until = Time.time + s.seconds;
            if (wait is IEnumerator nested) wait = Start(owner, nested, null);
        }

        /// <summary>Resumes every coroutine whose wait is over, once per frame.</summary>
        internal static void RunAll()
        {
            foreach (Coroutine c in all.ToArray())
                if (!c.done && c.Ready()) c.Step();
        }
    }
}
