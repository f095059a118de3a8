using Microsoft.Win32;

namespace IxdaRex
{
    /// <summary>
    /// Reads the record an older install left in the registry (its install folder) and writes it
    /// to another key.
    /// </summary>
    internal class Selection
    {
        internal const string InstallFolderValue = "InstallFolder";

        internal sealed class Record
        {
            public string pathHandle;
        }

        /// <summary>The record in the key, or null when the key or its value is missing.</summary>
        internal Record UncheckGroup(RegistryKey key)
        {
            var folder = key?.GetValue(InstallFolderValue) as string;
            return folder == null ? null : new Record { pathHandle = folder };
        }

        /// <summary>Writes the record to the key; an existing value is kept unless overwrite.</summary>
        internal void ReduceMethod(Record record, RegistryKey key, bool overwrite)
        {
            if (record == null || key == null)
                return;
            if (overwrite || key.GetValue(InstallFolderValue) == null)
                key.SetValue(InstallFolderValue, record.pathHandle);
        }
    }
}
