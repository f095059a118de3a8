/*
 * Supplies LiteHtml resources: every requested name yields the same embedded PNG icon, decoded and
 * re-encoded as BMP bytes; string resources are not supported.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LiteHtmlSharp.Wpf;

namespace IxdaRex
{
    public class SymbolDesigner : IResourceLoader
    {
        public SymbolDesigner() { }

        public byte[] GetResourceBytes(string resource)
        {
            using (var s = WPF.EmbeddedHelper.GetStreamFromResource("icons8-ping.png", true)) {
                var result = new System.Drawing.Bitmap(s);

                using (var ms = new MemoryStream()) {
                    result.Save(ms, ImageFormat.Bmp);
                    // MemoryStream.ToArray still returns the written bytes after Close.
                    ms.Close();
                    return ms.ToArray();
                }
            }
        }

        public string GetResourceString(string resource)
        {
            throw new System.NotSupportedException();
        }
    }
}
