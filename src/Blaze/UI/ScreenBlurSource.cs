/*
 * Captures the screen into a downsampled render texture and blurs it in repeated passes over time.
 * Capture prepares the textures, renders every camera into the shared texture in depth order, and
 * runs the first blur pass. After that, Update runs one more pass each time the minimum interval
 * has passed, and stops after MaxIteration + 1 passes in total. A screen-size change only sets a
 * flag. The textures are rebuilt at the next Capture or Prewarm call.
 */
using Blaze.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blaze.UI
{
    [Singleton]
    public class ScreenBlurSource : MonoBehaviour
    {
        private bool mIsInitialized = false;
        /// <summary>
        /// Counts the blur passes since the last Capture. Capture resets it to 0, so the blur
        /// starts again from a sharp image.
        /// </summary>
        private int mIterationTimes = 0;
        private float mLastUpdateTime = 0;
        private Material mMaterial;
        private RenderTexture mRenderTexture;
        /// <summary>
        /// Set by the screen-size event. It is read and cleared only in prepareRenderTextures.
        /// </summary>
        private bool mShouldRecreateRT = false;
        private RenderTexture mTempTexture;
        /// <summary>
        /// A right-shift amount, not a divisor. With 2, a 1920×1080 screen becomes 480×270.
        /// </summary>
        public int Downsample = 2;
        /// <summary>
        /// Passes run while the count is 0..MaxIteration. With 15, there are 16 passes.
        /// </summary>
        public int MaxIteration = 15;
        public float MaxUpdateRate = 30;
        private readonly List<Camera> mCameras = new List<Camera>();

        public static ScreenBlurSource Instance { get { return Singleton.GetInstance<ScreenBlurSource>(); } }

        public RenderTexture BlurredScreen
        {
            get
            {
                return mRenderTexture;
            }
        }

        /// <summary>
        /// 30 gives about 0.033 s. A value of 0 or less gives infinity, so Update never adds passes
        /// and only Capture's single pass happens.
        /// </summary>
        private float minUpdateInterval
        {
            get
            {
                return MaxUpdateRate > 0 ? 1 / MaxUpdateRate : Mathf.Infinity;
            }
        }

        /// <summary>
        /// Until Capture has been called, BlurredScreen stays null unless Prewarm was called.
        /// </summary>
        public void Capture()
        {
            init();
            // Turns on Update, which Awake left off, so that the progressive passes begin.
            enabled = true;
            prepareRenderTextures();

            mCameras.Clear();
            mCameras.AddRange(Camera.allCameras);
            // Cameras are rendered from lowest to highest depth, so higher-depth cameras draw over
            // lower ones in the shared texture.
            mCameras.Sort(sortByDepth);

            RenderTexture.active = mRenderTexture;

            for (int i = 0; i < mCameras.Count; ++i)
            {
                var c = mCameras[i];
                var target = c.targetTexture;
                c.targetTexture = mRenderTexture;
                c.Render();
                // The camera's own target comes back, so it draws where it did before.
                c.targetTexture = target;
            }

            RenderTexture.active = null;

            mMaterial.mainTexture = mRenderTexture;
            mIterationTimes = 0;

            progressiveBlur();
        }

        /// <summary>
        /// Allocates the textures ahead of time, or rebuilds them after a resize, without capturing
        /// anything.
        /// </summary>
        public void Prewarm()
        {
            prepareRenderTextures();
        }

        private static int sortByDepth(Camera a, Camera b)
        {
            if (a.depth - b.depth > 0) return 1;
            if (a.depth - b.depth < 0) return -1;
            return 0;
        }

        private void Awake()
        {
            // Stays disabled, so no blur passes run before there is a capture to blur.
            enabled = false;
            init();
        }

        private void init()
        {
            // If the shader is missing, the flag stays false and the next Capture tries again.
            if (this.mIsInitialized) return;

            var shader = Shader.Find("Hidden/Blaze/SimpleBlur");
            if (shader == null)
            {
                Debug.LogError("can't find blur shader");
                return;
            }

            mMaterial = new Material(shader);

            // Subscribed once, because the initialized flag guards this whole block.
            BlazeEngine.Instance.ScreenSizeChanged += onScreenSizeChanged;            
            mIsInitialized = true;
        }

        private void OnDestroy()
        {
            if (mRenderTexture != null)
                RenderTexture.ReleaseTemporary(mRenderTexture);

            if (mTempTexture != null)
                RenderTexture.ReleaseTemporary(mTempTexture);
        }

        private void onScreenSizeChanged()
        {
            mShouldRecreateRT = true;
        }

        /// <summary>
        /// Allocates the textures only when none exist yet, or when a resize was flagged. Otherwise
        /// the current pair is kept even if Downsample has changed.
        /// </summary>
        private void prepareRenderTextures()
        {
            var width = Screen.width >> Downsample;
            var height = Screen.height >> Downsample;

            if (mRenderTexture == null)
            {
                mRenderTexture = RenderTexture.GetTemporary(width, height, 24);
                mRenderTexture.filterMode = FilterMode.Bilinear;

                mTempTexture = RenderTexture.GetTemporary(width, height, 24);
                mTempTexture.filterMode = FilterMode.Bilinear;
            }
            else if (mShouldRecreateRT)
            {
                RenderTexture.ReleaseTemporary(mRenderTexture);
                RenderTexture.ReleaseTemporary(mTempTexture);

                mRenderTexture = RenderTexture.GetTemporary(width, height, 24);
                mRenderTexture.filterMode = FilterMode.Bilinear;

                mTempTexture = RenderTexture.GetTemporary(width, height, 24);
                mTempTexture.filterMode = FilterMode.Bilinear;

                mShouldRecreateRT = false;
            }
        }

        private void progressiveBlur()
        {
            // Once the cap is reached, Update keeps calling this, but it returns at once.
            if (mIterationTimes > MaxIteration) return;
            mIterationTimes++;

            // Discarding the old contents before a blit overwrites them lets the GPU skip loading
            // the previous data.
            if (mTempTexture.IsCreated())
                mTempTexture.DiscardContents();

            // The copy goes through the temporary texture because a blit cannot read from and
            // write to the same texture; each is discarded only when it is about to be written.
            Graphics.Blit(mRenderTexture, mTempTexture);
            if(mRenderTexture.IsCreated())
                mRenderTexture.DiscardContents();
            Graphics.Blit(mTempTexture, mRenderTexture, mMaterial);

            mLastUpdateTime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            var time = Time.realtimeSinceStartup;
            // Uses real time, so the blur keeps moving even when Time.timeScale is 0.
            if (time - mLastUpdateTime >= minUpdateInterval)
            {
                progressiveBlur();
            }
        }
    }
}
