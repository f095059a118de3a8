/*
 * Casts an object to ActionHelper, raising InvalidCastException for any other type.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace IxdaRex
{
    sealed class MenuManager
    {
        internal static ActionHelper ReduceMethod (object keywordsList)
        {
            return (ActionHelper)keywordsList;
        }
    }
}
