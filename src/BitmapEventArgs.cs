/*
 * Casts an object to ControlSite, throwing InvalidCastException on other types.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BitmapEventArgs
    {
        internal static ControlSite ReduceMethod(object keywordsList)
        {
            return (ControlSite)keywordsList;
        }
    }
}
