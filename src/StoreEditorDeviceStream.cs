/*
 * Holds one static Process handle, which is null until some code assigns it.
 */
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class StoreEditorDeviceStream
    {
        internal static Process keywordsList;
    }
}
