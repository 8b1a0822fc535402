/*
 * Shows the first camera in an optional RawImage and decodes barcodes from its frames with ZXing
 * in a coroutine. StartCapture opens the camera and starts the loop. The loop reads the pixels and
 * tries a decode, waiting one second after a miss. On a hit it stores the text in Result and keeps
 * scanning. StopCapture stops the loop and the camera, and OnDestroy releases the texture.
 */
using System.Collections;
using ZXing;
using Blaze.Framework.Logging;
using UnityEngine;
using UnityEngine.UI;

public class QRScanner : MonoBehaviour
{
    private readonly Blaze.Framework.Logging.Logger mLog = Blaze.Framework.LogManager.GetLogger(typeof(QRScanner));
    private readonly BarcodeReader mReader = new BarcodeReader();
    public RawImage Image;

    #region Property

    public string Result { get; private set; }

    #endregion

    #region Fields

    private bool mAnalysis;
    private Color32[] mBuffer;
    private WebCamTexture mCamera;
    private Coroutine mCoroutine;

    #endregion

    #region Methods

    public void StartCapture()
    {
        // devices[0] throws when no camera is present.
        var devices = WebCamTexture.devices;

        // The requested size follows the image rect, or 480 by 640 without an image. A camera may
        // deliver a different size, so decoding uses the live width and height.
        mCamera = new WebCamTexture(devices[0].name)
        {
            requestedWidth = Image == null ? 480 : (int)Image.rectTransform.rect.width,
            requestedHeight = Image == null ? 640 : (int)Image.rectTransform.rect.height
        };
        mCamera.Play();
        if (Image != null)
        {
            Image.texture = mCamera;
            // Counter-rotating by the camera's rotation angle, and flipping y when the feed is
            // mirrored, shows the preview upright.
            Image.rectTransform.localRotation = Quaternion.Euler(0, 0, -mCamera.videoRotationAngle);
            Image.rectTransform.localScale = new Vector3(1, mCamera.videoVerticallyMirrored ? -1 : 1, 1);
        }
        mAnalysis = true;

        mCoroutine = CoroutineManager.StartNew(run());
    }

    public void StopCapture()
    {
        if (mCoroutine != null)
        {
            CoroutineManager.Stop(mCoroutine);
        }

        if (mCamera == null)
        {
            return;
        }

        mCamera.Stop();
        mAnalysis = false;
    }

    private void OnDestroy()
    {
        Destroy(mCamera);
        Resources.UnloadUnusedAssets();
        mCamera = null;
    }

    private IEnumerator run()
    {
        // Cleared on each start, so a result from an earlier session is not read as new.
        Result = null;

        while (mAnalysis)
        {
            if (mCamera == null)
            {
                mLog.Warning("camera is null");
                yield break;
            }

            if (!mCamera.didUpdateThisFrame)
            {
                yield return null;
            }

            mBuffer = mCamera.GetPixels32();
            if (mBuffer == null)
            {
                mLog.Warning("buffer is null");
                yield break;
            }

            var result = mReader.Decode(mBuffer, mCamera.width, mCamera.height);
            // A miss, or an empty text, sleeps one second before the next try.
            if (result == null || result.Text == string.Empty)
            {
                yield return Blaze.Framework.YielderFactory.WaitForSeconds(1f);
                continue;
            }

            // A hit does not end the loop; each later hit overwrites Result until StopCapture.
            Result = result.Text;
            yield return null;
        }
    }

    #endregion
}
