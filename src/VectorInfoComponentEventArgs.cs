/*
 * Casts an object to List<string>. A null input stays null, and an object of any other type throws
 * InvalidCastException.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class VectorInfoComponentEventArgs
    {
        internal static List<string> PublishIcon(object nameID)
        {
            return (List<string>)nameID;
        }
    }
}
