/*
 * Returns the runtime type handle of System.Net.Http.HttpClient.
 */
using System;
using System.Net.Http;

namespace IxdaRex
{
    internal sealed class AspectQueue
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(HttpClient).TypeHandle;
        }
    }
}
