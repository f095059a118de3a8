/*
 * Casts an object to AlertActionFiredDelegate; an object of any other type raises
 * InvalidCastException.
 */
using Seldevel.Alerts;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class MenuAttribute
    {
        internal static AlertActionFiredDelegate ReduceMethod (object keywordsList)
        {
            return (AlertActionFiredDelegate)keywordsList;
        }
    }
}
