/*
 * Returns a PacketInformation array's length as nuint; an empty array gives 0 and a null array
 * throws.
 */
using System;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    sealed class MenuItemList
    {
        internal static nuint ReduceMethod (Seldevel.PacketGenerator.PacketInformation[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
