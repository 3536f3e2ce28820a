// Stands in for part of the Unity engine: coroutines and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // The networking stand-in derives its request operation from this; a coroutine waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;
        internal bool finished;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool WaitsOnRequest => waitingOn is AsyncOperation || waitingOn is CustomYieldInstruction;

        // Runs the routine to its next yield and notes what it now waits on.
        internal void Advance()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    Stop();
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return;
            }
            if (finished) return; // stopped by its own step
            waitingOn = routine.Current;
            yieldFrame = EngineHost.frame;
            if (waitingOn is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
            else if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction)) waitingOn = owner.StartCoroutine(nested);
        }

        // Whether it may resume now: end-of-frame waits only at the frame's end, the rest in a later frame.
        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || yieldFrame >= EngineHost.frame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case AsyncOperation operation: return operation.isDone;
                case CustomYieldInstruction instruction: return !instruction.keepWaiting;
                case Coroutine nested: return nested.finished;
                default: return true;
            }
        }

        internal void Stop()
        {
            finished = true;
            EngineHost.coroutines.Remove(this);
        }
    }
}
