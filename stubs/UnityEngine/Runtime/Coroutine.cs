// Stand-in for UnityEngine.Coroutine and the yield instructions (engine not available here): a stack of iterators
// stepped by the frame loop; yields null/true (next frame), WaitForSeconds, WWW (until done), a nested IEnumerator.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Coroutine runs a stack of iterators: Step pushes a yielded IEnumerator and pops finished
    /// ones until one yields a value, and Ready uses that last value to tell the frame loop whether
    /// to step it again.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            if (routine != null)
            {
                stack.Push(routine);
            }
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (done || steppedFrame == Time.frameCount)
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case WWW www:
                    return www.isDone;
                default:
                    // Yielding a Coroutine resumes on the next frame here, whereas Unity waits for
                    // that coroutine to finish.
                    return true;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Messages.Report(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = y;
                if (y is WaitForSeconds w)
                {
                    resumeAt = Time.time + w.seconds;
                }
                return;
            }
            if (!done)
            {
                Stop();
            }
        }
    }
}
