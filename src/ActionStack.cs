using System;
using ICSharpCode.SharpZipLib.Zip;
using LiteHtmlSharp.Wpf;
using Seldevel;
using Image = System.Drawing.Image;

namespace IxdaRex
{
    public class ActionStack : IResourceLoader
    {
        public ActionStack() { }

        public byte[] GetResourceBytes(string resource)
        {
            throw new NotSupportedException();
        }

        public string GetResourceString(string resource)
        {
            return "";
        }
    }
}
