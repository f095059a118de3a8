/*
 * Tries the object as IMergableToken with as, returning null instead of throwing on a mismatch.
 */
using ActiproSoftware.Text.Lexing;

namespace IxdaRex
{
    internal sealed class AspectInvokerComponentEventArgs
    {
        internal static IMergableToken PublishIcon(object value)
        {
            return value as IMergableToken;
        }
    }
}
