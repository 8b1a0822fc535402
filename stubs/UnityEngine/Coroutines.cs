// Stand-in for Unity's engine (UnityEngine): coroutines and the yield instructions, stepped by EngineHost frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// No special case for this in advance: it waits like any other yielded value, until the next
    /// Step, whereas Unity resumes it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// This is also handled as a plain yield and resumes on the next Step, whereas Unity resumes it
    /// after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal bool Done;
        internal int ResumeFrame;
        internal float ResumeTime;
        internal Coroutine Awaited;
    }

    /// <summary>Runs coroutines: the first step at start, the rest in EngineHost.Step after the Updates.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> mRunning = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner };
            coroutine.Stack.Push(routine);
            mRunning.Add(coroutine);
            advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Done = true;
                mRunning.Remove(coroutine);
            }
        }

        internal static void StopAll(Behaviour owner)
        {
            foreach (var coroutine in mRunning.Where(c => c.Owner == (Object)owner).ToArray())
            {
                Stop(coroutine);
            }
        }

        internal static void Clear()
        {
            mRunning.Clear();
        }

        internal static void Run()
        {
            foreach (var coroutine in mRunning.ToArray())
            {
                if (coroutine.Done)
                {
                    continue;
                }
                if (!coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    Stop(coroutine);
                }
                else if (Time.frameCount >= coroutine.ResumeFrame && Time.time >= coroutine.ResumeTime
                         && (coroutine.Awaited == null || coroutine.Awaited.Done))
                {
                    advance(coroutine);
                }
            }
        }

        private static void advance(Coroutine coroutine)
        {
            coroutine.Awaited = null;
            while (!coroutine.Done)
            {
                var top = coroutine.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    // Logged as Unity does; the coroutine ends and the frame goes on.
                    Stop(coroutine);
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    coroutine.Stack.Pop();
                    if (coroutine.Stack.Count == 0)
                    {
                        Stop(coroutine);
                    }
                    continue;
                }

                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }

                // Yielded in a frame: resume in the next one; yielded by the host between frames: the next Step.
                coroutine.ResumeFrame = Time.frameCount + (EngineHost.InStep ? 1 : 0);
                coroutine.ResumeTime = current is WaitForSeconds wait ? Time.time + wait.Seconds : 0;
                coroutine.Awaited = current as Coroutine;
                return;
            }
        }
    }
}
