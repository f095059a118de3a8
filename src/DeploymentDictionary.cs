/*
 * Supplies images to the LiteHtml preview. Each byte request decodes the same embedded resource
 * into a bitmap and returns it re-encoded as BMP; string requests get null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LiteHtmlSharp.Wpf;

namespace IxdaRex
{
    public class DeploymentDictionary : IResourceLoader
    {
        public byte[] GetResourceBytes(string resource)
        {
            using (var stream = IxdaRex.WPF.EmbeddedHelper.GetStreamFromResource(ImageStream.ReduceMethod(111244), true))
            {
                var image = new System.Drawing.Bitmap(stream);
                using (var ms = new System.IO.MemoryStream())
                {
                    image.Save(ms, ImageFormat.Bmp);
                    // MemoryStream.ToArray still returns the contents after Close.
                    ms.Close();

                    return ms.ToArray();
                }
            }
        }

        public string GetResourceString(string resource) => null;
    }
}
