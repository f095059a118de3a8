/*
 * Returns the ParameterInfo array's length as nuint; null throws NullReferenceException.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class FunctionTablePackageStack
    {
        internal static nuint HideFile(ParameterInfo[] queryPosition) => (nuint)queryPosition.Length;
    }
}
