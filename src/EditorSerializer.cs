/*
 * Casts an object to an EventHandler of PacketInformation; a delegate of any other type raises
 * InvalidCastException.
 */
using System;

namespace IxdaRex
{
    sealed class EditorSerializer
    {
        internal static EventHandler<Seldevel.PacketGenerator.PacketInformation> ReduceMethod (object keywordsList)
        {
            return (EventHandler<Seldevel.PacketGenerator.PacketInformation>)keywordsList;
        }
    }
}
