/*
 * Joins the text of three objects into one string; the leading empty string forces string
 * concatenation, and a null argument adds nothing, so 1, null and "x" give "1x".
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Threading;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Remoting;
using Seldevel;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace IxdaRex
{
    sealed class ImageInvoker
    {
        internal static string ReduceMethod (object keywordsList, object pathHandle, object userData)
        {
            return "" + keywordsList + pathHandle + userData;
        }
    }
}
