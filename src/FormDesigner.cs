/*
 * Allocates an array of runtime-binder argument descriptions of the given length, all null; a
 * negative length throws OverflowException.
 */
using Microsoft.CSharp.RuntimeBinder;

namespace IxdaRex
{
    sealed class FormDesigner
    {
        internal static Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] ReduceMethod (int keywordsList)
        {
            return new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[keywordsList];
        }
    }
}
