/*
 * Allocates an IHost array of the given length, every slot at its default value; negative lengths
 * throw.
 */
using Seldevel.Common;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class FormCollection
    {
        internal static IHost[] ReduceMethod (int keywordsList)
        {
            return new IHost[keywordsList];
        }
    }
}
