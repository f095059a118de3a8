/*
 * Compares two PropertyInfo values with the == operator. Two nulls compare equal, and a single
 * null compares unequal.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class FunctionServiceComponentEventArgs
    {
        internal static bool PublishIcon(PropertyInfo nameID, PropertyInfo fontHandle)
        {
            return nameID == fontHandle;
        }
    }
}
