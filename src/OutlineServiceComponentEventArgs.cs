/*
 * Allocates an array of Task<string> of the given length with every slot set to null.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class OutlineServiceComponentEventArgs
    {
        internal static Task<string>[] PublishIcon(int nameID)
        {
            return new Task<string>[nameID];
        }
    }
}
