/*
 * Casts an object to a List of strings; a List of any other element type raises
 * InvalidCastException.
 */
using System.Collections.Generic;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class GroupSettingsDeviceStream
    {
        internal static System.Collections.Generic.List<string> ReduceMethod (object keywordsList)
        {
            return (System.Collections.Generic.List<string>)keywordsList;
        }
    }
}
