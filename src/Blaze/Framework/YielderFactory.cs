/*
 * Hands out Unity yield instructions for coroutines. While Enabled is true it returns shared
 * instances, with WaitForSeconds cached per duration; otherwise it creates a new one each call.
 * Counter counts every request in either mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Blaze.Framework
{
    public static class YielderFactory
    {
        public static bool Enabled = true;
        public static int Counter { get; private set; }

        private static readonly WaitForEndOfFrame mEndOfFrame = new WaitForEndOfFrame();
        private static readonly WaitForFixedUpdate mFixedUpdate = new WaitForFixedUpdate();

        /// <summary>
        /// The cache has an initial capacity of 100 and uses a custom float comparer. Durations
        /// compared equal by that comparer share one instance, and the cache only shrinks through
        /// ClearWaitForSeconds.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds>
            mWaitForSecondsYielders = new Dictionary<float, WaitForSeconds>(100, new FloatComparer());

        public static void ClearWaitForSeconds()
        {
            mWaitForSecondsYielders.Clear();
        }

        public static WaitForEndOfFrame WaitForEndOfFrame()
        {
            Counter++;

            return Enabled
                ? mEndOfFrame
                : new WaitForEndOfFrame();
        }

        public static WaitForFixedUpdate WaitForFixedUpdate()
        {
            Counter++;

            return Enabled
                ? mFixedUpdate
                : new WaitForFixedUpdate();
        }

        public static WaitForSeconds WaitForSeconds(float seconds)
        {
            Counter++;

            if (!Enabled)
            {
                return new WaitForSeconds(seconds);
            }

            WaitForSeconds yielder;
            if (!mWaitForSecondsYielders.TryGetValue(seconds, out yielder))
            {
                // Each distinct duration adds one entry: requesting 0.5 then 0.5 again creates one
                // WaitForSeconds, and 0.25 adds a second.
                mWaitForSecondsYielders.Add(seconds, yielder = new WaitForSeconds(seconds));
            }

            return yielder;
        }
    }
}
