/*
 * Returns the PropertyInfo array's length as nuint; null throws NullReferenceException.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class DirectorySitePackageStack
    {
        internal static nuint HideFile(PropertyInfo[] queryPosition) => (nuint)queryPosition.Length;
    }
}
