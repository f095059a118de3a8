/*
 * Resets a caller's awaiter for an XmlFileDesigner task to its default value through the ref
 * parameter, so the caller's variable holds the default awaiter afterwards.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Threading;
using ICSharpCode.SharpZipLib.Zip;
using MetaUI;
using Seldevel;

namespace IxdaRex
{
    sealed class EmulatorInfoDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<XmlFileDesigner> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<XmlFileDesigner>);
        }
    }
}
