using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blaze.Framework
{
    /// <summary>
    /// Runs actions queued from any thread on the main thread, in order, once per frame.
    /// </summary>
    [Singleton]
    public class MainThreadFiber : MonoBehaviour
    {
        private static readonly Queue<Action> mActions = new Queue<Action>();

        /// <summary>
        /// Queues the action for the next frame; safe from any thread. The start creates the runner
        /// on the main thread.
        /// </summary>
        public static void Execute(Action action)
        {
            lock (mActions)
            {
                mActions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (mActions)
                {
                    if (mActions.Count == 0)
                    {
                        return;
                    }

                    action = mActions.Dequeue();
                }

                action();
            }
        }
    }
}
