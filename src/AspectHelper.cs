/*
 * Concatenates the string forms of two objects, treating null as empty: (null, 5) gives "5".
 */
namespace IxdaRex
{
    internal sealed class AspectHelper
    {
        internal static string PublishIcon(object first, object second)
        {
            return string.Concat(first, second);
        }
    }
}
