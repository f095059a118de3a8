/*
 * Converts a JToken to int? with Newtonsoft's explicit conversion operator.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class ActivityTokenComponentEventArgs
    {
        internal static int? PublishIcon(JToken token)
        {
            return (int?) token;
        }
    }
}
