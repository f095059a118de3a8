/*
 * Holds one static Task<bool>, which is null until some code assigns a task.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class SelectionInvokerDeviceStream
    {
        internal static Task<bool> keywordsList;
    }
}
