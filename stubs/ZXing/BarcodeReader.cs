// Stand-in for ZXing.Net's Unity build (ZXing.BarcodeReader over Color32 pixels): hands the picture on to the ZXing.Net package.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        /// <summary>Unity's pixels run from the bottom row up; the luminances are laid top row first, as ZXing's Unity build does.</summary>
        public Result Decode(Color32[] pixels, int width, int height)
        {
            var luminances = new byte[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    luminances[y * width + x] = (byte)((c.r + c.g + c.g + c.b) >> 2);
                }
            }
            return Decode(new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}
