/*
 * Casts an object to a shapes Rectangle, throwing InvalidCastException for other types.
 */
using System.Windows.Shapes;

namespace IxdaRex
{
    internal sealed class DomainConverter
    {
        internal static Rectangle ClearTextFile(object currentWrapper) => (Rectangle)currentWrapper;
    }
}
