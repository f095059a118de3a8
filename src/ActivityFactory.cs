/*
 * Casts an object to EmulatorAttribute with as, yielding null on mismatch.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ActivityFactory
    {
        internal static EmulatorAttribute ReduceMethod(object keywordsList)
        {
            return keywordsList as EmulatorAttribute;
        }
    }
}
