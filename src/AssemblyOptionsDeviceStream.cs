/*
 * Casts an object to List<ActivatorResolver> with as; lists of any other element type yield null.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class AssemblyOptionsDeviceStream
    {
        internal static List<ActivatorResolver> ReduceMethod(object keywordsList)
        {
            return keywordsList as List<ActivatorResolver>;
        }
    }
}
