/*
 * Resets a CancellationToken passed by ref to default, a token that can never be canceled.
 */
using System.Threading;

namespace IxdaRex
{
    internal sealed class AssistantHelperComponentEventArgs
    {
        internal static void PublishIcon(ref CancellationToken token)
        {
            token = default(CancellationToken);
        }
    }
}
