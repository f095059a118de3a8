/*
 * Allocates an ExceptionBundle array of the given length with every element at its default value;
 * negative lengths throw.
 */
using System.Windows.Threading;

namespace IxdaRex
{
    sealed class GroupManager
    {
        internal static Seldevel.ExceptionManagement.ExceptionBundle[] ReduceMethod (int keywordsList)
        {
            return new Seldevel.ExceptionManagement.ExceptionBundle[keywordsList];
        }
    }
}
