/*
 * Views an object as an AddinSet, yielding null when the object is null or belongs to an unrelated
 * type.
 */
using System.Timers;
using ActiproSoftware.Windows.Media;
using Seldevel.Events;
using Seldevel.ExceptionManagement;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class FunctionResolver
    {
        internal static AddinSet ReduceMethod (object keywordsList)
        {
            return keywordsList as AddinSet;
        }
    }
}
