/*
 * Shows the blurred screen image from ScreenBlurSource, and only in play mode. Each time it is
 * enabled, it hides its root canvas, has the source capture and blur what the cameras draw, then
 * shows the canvas again. This keeps the canvas's own UI out of the captured image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blaze.UI
{
    public class ScreenBlurGraphic : Graphic
    {
        protected ScreenBlurGraphic()
        {
            this.useLegacyMeshGeneration = false;
        }

        public override Texture mainTexture
        {
            get
            {
                // Outside play mode there is no texture, so nothing is captured while editing.
                if (!Application.isPlaying)
                    return null;

                return ScreenBlurSource.Instance.BlurredScreen;
            }
        }

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                // The root canvas is hidden, not just this one, so that no part of the UI tree is
                // drawn into the capture.
                var canvas = this.canvas.rootCanvas;
                canvas.enabled = false;
                ScreenBlurSource.Instance.Capture();
                canvas.enabled = true;
            }

            base.OnEnable();
        }
    }
}
