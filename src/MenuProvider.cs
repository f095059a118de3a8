/*
 * Allocates an AssistantDictionary array of the given length with each element at its default
 * value; a negative length throws OverflowException.
 */
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    sealed class MenuProvider
    {
        internal static AssistantDictionary[] ReduceMethod (int keywordsList)
        {
            return new AssistantDictionary[keywordsList];
        }
    }
}
