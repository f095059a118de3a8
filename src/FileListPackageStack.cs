/*
 * Returns the object as an ExceptionBundle, or null when it is anything else.
 */
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    internal sealed class FileListPackageStack
    {
        internal static ExceptionBundle HideFile(object queryPosition) => queryPosition as ExceptionBundle;
    }
}
