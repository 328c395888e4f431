// Stands in for ZXing's Unity build (BarcodeReader/BarcodeWriter over Color32 pixels), handing on to the ZXing.Net package.
extern alias zxingnet;
using System.Collections.Generic;
using UnityEngine;
using Net = zxingnet::ZXing;

namespace ZXing
{
    public enum BarcodeFormat { QR_CODE = 2048 }

    public class Result
    {
        readonly string text;
        public Result(string text) { this.text = text; }
        public string Text { get { return text; } }
    }

    public class BarcodeReader
    {
        public bool AutoRotate;
        public bool TryHarder;

        // Unity's pixels run bottom row first; the luminance rows run top first.
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            byte[] lum = new byte[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = rawColor32[(height - 1 - y) * width + x];
                    lum[y * width + x] = (byte)((c.r * 306 + c.g * 601 + c.b * 117) >> 10);
                }
            Net.LuminanceSource src = new Net.RGBLuminanceSource(lum, width, height, Net.RGBLuminanceSource.BitmapFormat.Gray8);
            Dictionary<Net.DecodeHintType, object> hints = new Dictionary<Net.DecodeHintType, object>();
            Net.Result r = Read(src, hints);
            return r == null ? null : new Result(r.Text);
        }

        static Net.Result Read(Net.LuminanceSource src, Dictionary<Net.DecodeHintType, object> hints)
        {
            return new Net.QrCode.QRCodeReader().decode(new Net.BinaryBitmap(new Net.Common.HybridBinarizer(src)), hints);
        }
    }

    public class BarcodeWriter
    {
        public BarcodeFormat Format = BarcodeFormat.QR_CODE;
        public Common.EncodingOptions Options = new Common.EncodingOptions();

        // The code's pixels, bottom row first, ready for Texture2D.SetPixels32.
        public Color32[] Write(string contents)
        {
            Dictionary<Net.EncodeHintType, object> hints = new Dictionary<Net.EncodeHintType, object>();
            hints[Net.EncodeHintType.MARGIN] = Options.Margin;
            Net.Common.BitMatrix m = new Net.QrCode.QRCodeWriter().encode(contents, Net.BarcodeFormat.QR_CODE, Options.Width, Options.Height, hints);
            Color32 black = new Color32(0, 0, 0, 255), white = new Color32(255, 255, 255, 255);
            Color32[] px = new Color32[m.Width * m.Height];
            for (int y = 0; y < m.Height; y++)
                for (int x = 0; x < m.Width; x++) px[(m.Height - 1 - y) * m.Width + x] = m[x, y] ? black : white;
            return px;
        }
    }
}

namespace ZXing.Common
{
    public class EncodingOptions
    {
        public int Width;
        public int Height;
        public int Margin = 4;
    }
}

namespace ZXing.QrCode
{
    public class QrCodeEncodingOptions : Common.EncodingOptions
    {
    }
}
