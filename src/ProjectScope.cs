/*
 * Returns the length of the ExceptionBundle array as nuint; a null array throws
 * NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class ProjectScope
    {
        internal static nuint PublishIcon(Seldevel.ExceptionManagement.ExceptionBundle[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
