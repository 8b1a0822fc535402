using UnityEngine;

namespace Blaze.Framework
{
    public static class BlazeDebugger
    {
        /// <summary>
        /// The engine's frame number.
        /// </summary>
        public static int FrameCount
        {
            get { return Time.frameCount; }
        }
    }
}
