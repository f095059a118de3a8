/*
 * Returns the runtime type handle of System.Net.Http.HttpClient; Type.GetTypeFromHandle recovers
 * the Type from it.
 */
using System;
using System.Net.Http;

namespace IxdaRex
{
    internal sealed class VectorLayout
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(HttpClient).TypeHandle;
        }
    }
}
