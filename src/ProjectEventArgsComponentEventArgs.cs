/*
 * Returns the length of the ParameterInfo array as nuint; for example, the empty array of a
 * parameterless method gives 0.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ProjectEventArgsComponentEventArgs
    {
        internal static nuint PublishIcon(ParameterInfo[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
