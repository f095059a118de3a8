/*
 * Casts an object to EventHandler<ushort>, throwing InvalidCastException for other delegate types.
 */
using Seldevel.Settings;
using System;

namespace IxdaRex
{
    internal sealed class BookmarkSettings
    {
        internal static EventHandler<ushort> ReduceMethod(object keywordsList)
        {
            return (EventHandler<ushort>)keywordsList;
        }
    }
}
