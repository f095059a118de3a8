/*
 * Casts an object to ImageSettings with an explicit cast, so a mismatched type throws
 * InvalidCastException rather than returning null.
 */
using IxdaRex;
using AngleSharp.Dom;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Numerics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;

namespace IxdaRex
{
    internal sealed class BuilderLoaderDeviceStream
    {
        internal static ImageSettings ReduceMethod(object keywordsList)
        {
            return (ImageSettings)keywordsList;
        }
    }
}
