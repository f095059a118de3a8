/*
 * Holds one static list of Task<AssemblyInvoker>, which is null until some code creates it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class SelectionTableDeviceStream
    {
        internal static List<Task<AssemblyInvoker>> keywordsList;
    }
}
