/*
 * Holds one static enumerator over ContextSite items; MoveNext must run before Current is read.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class TextFileFactoryDeviceStream
    {
        internal static IEnumerator<DialogStack.ContextSite> keywordsList;
    }
}
