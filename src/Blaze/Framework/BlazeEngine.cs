using System;
using UnityEngine;

namespace Blaze.Framework
{
    /// <summary>
    /// Watches the engine each frame and raises its events.
    /// </summary>
    [Singleton]
    public class BlazeEngine : MonoBehaviour
    {
        private int mScreenWidth;
        private int mScreenHeight;

        public static BlazeEngine Instance
        {
            get { return Singleton.GetInstance<BlazeEngine>(); }
        }

        /// <summary>
        /// Raised on the first frame that sees a new Screen.width or Screen.height.
        /// </summary>
        public event Action ScreenSizeChanged;

        private void Awake()
        {
            mScreenWidth = Screen.width;
            mScreenHeight = Screen.height;
        }

        private void Update()
        {
            if (mScreenWidth == Screen.width && mScreenHeight == Screen.height)
            {
                return;
            }

            mScreenWidth = Screen.width;
            mScreenHeight = Screen.height;
            if (ScreenSizeChanged != null)
            {
                ScreenSizeChanged();
            }
        }
    }
}
