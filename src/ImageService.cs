/*
 * Returns the runtime type handle of SymbolSettings from its typeof Type object.
 */
using System;

namespace IxdaRex
{
    sealed class ImageService
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(SymbolSettings).TypeHandle;
        }
    }
}
