// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        /// <summary>
        /// Stops the routine's coroutine whichever behaviour started it, while Unity looks only
        /// among this behaviour's coroutines.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // waited on as a nested routine: resumes its coroutine once keepWaiting is false
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The wait counts from construction and, once over, stays over, while Unity's counts from
        /// the first check and rearms so the instance can be reused.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        Coroutine waiter;   // the coroutine that waits for this one to end
        object wait;        // what it yielded last
        int frame;          // the frame it yielded in
        float until;
        bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Stop() { done = true; Host.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (endOfFrame || wait is WaitForEndOfFrame) return endOfFrame && wait is WaitForEndOfFrame;
            if (frame >= Time.frameCount) return false;
            switch (wait)
            {
                case Coroutine _: return false;
                case WaitForSeconds _: return Time.time >= until;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                if (!routine.MoveNext())
                {
                    Stop();
                    var w = waiter;
                    waiter = null;
                    if (w != null && !w.done) w.Advance();
                    return;
                }
                wait = routine.Current;
                frame = Time.frameCount;
                if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
                switch (wait)
                {
                    case WaitForSeconds w: until = Time.time + w.seconds; return;
                    case Coroutine child:
                        if (child.done) continue;
                        child.waiter = this;
                        return;
                    default: return;
                }
            }
        }
    }
}
