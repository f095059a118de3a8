/*
 * Casts an object to a WPF Hyperlink, throwing InvalidCastException on other types.
 */
using System.Windows.Documents;

namespace IxdaRex
{
    internal sealed class ActivatorDeviceStream
    {
        internal static Hyperlink ReduceMethod(object keywordsList)
        {
            return (Hyperlink)keywordsList;
        }
    }
}
