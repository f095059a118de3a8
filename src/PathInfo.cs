/*
 * Supplies image bytes to a LiteHtmlSharp WPF renderer through IResourceLoader. String resources
 * are not supported and throw.
 */
using LiteHtmlSharp.Wpf;
using IxdaRex.WPF;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace IxdaRex
{
    public class PathInfo : IResourceLoader
    {
        public PathInfo()
        {
        }

        public byte[] GetResourceBytes(string resource)
        {
            // The resource argument is not used, so every request gets the same embedded PNG,
            // re-encoded below as BMP bytes.
            using (var stream = EmbeddedHelper.GetStreamFromResource("WPF/Pages/testjoker.png", true))
            {
                var bitmap = new System.Drawing.Bitmap(stream);
                using (var memStream = new System.IO.MemoryStream())
                {
                    bitmap.Save(memStream, ImageFormat.Bmp);
                    // ToArray still works on a closed MemoryStream, so closing it first keeps the
                    // data.
                    memStream.Close();

                    return memStream.ToArray();
                }
            }
        }

        public string GetResourceString(string resource)
        {
            throw new NotSupportedException();
        }
    }
}
