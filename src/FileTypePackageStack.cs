/*
 * Returns the runtime type handle of the AlertTemplateIgnoreAttribute type.
 */
using System;
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class FileTypePackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(AlertTemplateIgnoreAttribute).TypeHandle;
    }
}
