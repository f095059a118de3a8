using System;
using System.IO;

namespace IxdaRex
{
    /// <summary>
    /// File names of saved traces: a host name made into a file name, or a path the user chose,
    /// each ending in the given extension.
    /// </summary>
    internal static class NetworkOptions
    {
        internal static string ReduceMethod(string name, string extension, bool isPath)
        {
            // A host name may hold characters a file name cannot; a chosen path keeps its folders.
            if (!isPath)
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                    name = name.Replace(c, '_');
            }
            return name.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? name : name + extension;
        }
    }
}
