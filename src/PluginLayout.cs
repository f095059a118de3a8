namespace IxdaRex
{
    using System.IO;
    using System.IO.Compression;

    /// <summary>Utility to compress strings to byte array.</summary>
    public static class PluginLayout
    {
        /// <summary>Creates a compressed file from a string.</summary>
        /// <param name="fileName">The name of the file to be created inside the zip/compressed file.</param>
        /// <param name="content">The string to be written.</param>
        /// <returns>Returns a byte array of the compressed file.</returns>
        public static byte[] ClearTextFile(string fileName, string content)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                // leaveOpen is true so that disposing the archive writes the zip directory without
                // closing memory, which is still read below.
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    using (Stream entryStream = archive.CreateEntry(fileName, CompressionLevel.Fastest).Open())
                    {
                        // Disposing the writer flushes its buffer into the entry before the entry
                        // stream closes.
                        using (var writer = new StreamWriter(entryStream))
                        {
                            writer.Write(content);
                        }
                    }
                }

                // Read only after the archive is disposed; reading earlier would give an
                // incomplete zip.
                return memory.ToArray();
            }
        }

        /// <summary>Creates a compressed file from multiple strings.</summary>
        /// <param name="filesAndContents">Use strings for both file names (first) and contents (second) e.g. {fileName1, content1, fileName2, content2, ...}. Takes key/values as pairs by two (file name, file content).</param>
        /// <returns>Returns a byte array of the compressed file.</returns>
        public static byte[] CopyPciture(params string[] filesAndContents)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    // Reads entries in (name, content) steps. An odd-length array throws
                    // IndexOutOfRangeException on the last name, and a duplicate name adds a
                    // second entry.
                    for (int i = 0; i < filesAndContents.Length; i += 2)
                    {
                        using (Stream entryStream = archive.CreateEntry(filesAndContents[i], CompressionLevel.Fastest).Open())
                        using (var writer = new StreamWriter(entryStream))
                        {
                            // writer is disposed before entryStream, so the text is flushed before
                            // the entry closes.
                            writer.Write(filesAndContents[i + 1]);
                        }
                    }
                }

                return memory.ToArray();
            }
        }
    }
}
