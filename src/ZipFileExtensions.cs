/*
 * Extension methods over SharpZipLib's ZipFile for reading entries as bytes or UTF-8 text, writing
 * bytes or text as entries, and listing file entries. Lookups by name skip directories and ignore
 * case, and each write runs as a one-entry update of the archive.
 */
namespace IxdaRex {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using ICSharpCode.SharpZipLib.Zip;
    
    
    public static class ZipFileExtensions {
        
        public static byte[] ReadEntryBytes(this ZipFile zip, ZipEntry entry) {
            // The checked cast throws OverflowException for an entry larger than int.MaxValue
            // bytes.
            byte[] buffer = new byte[checked((int)entry.Size)];
            using (Stream stream = zip.GetInputStream(entry)) {
                int offset = 0;
                // Read may return fewer bytes than requested, so the loop continues until the
                // buffer is full. If the stream ends early, the remaining bytes stay zero.
                while (offset < buffer.Length) {
                    int read = stream.Read(buffer, offset, buffer.Length - offset);
                    if (read <= 0) {
                        break;
                    }
                    offset += read;
                }
            }
            return buffer;
        }
        
        public static byte[] ReadEntryBytes(this ZipFile zip, string entryName) {
            // Picks the first file entry whose name matches case-insensitively; directory entries
            // are skipped.
            ZipEntry entry = zip.OfType<ZipEntry>().FirstOrDefault((e) => e.IsFile && string.Equals(e.Name, entryName, StringComparison.InvariantCultureIgnoreCase));
            if ((entry == null)) {
                throw new ArgumentException("Entry not found in zip file: " + entryName);
            }
            return ReadEntryBytes(zip, entry);
        }
        
        public static string ReadEntryText(this ZipFile zip, string entryName) {
            return Encoding.UTF8.GetString(ReadEntryBytes(zip, entryName));
        }
        
        public static void WriteEntry(this ZipFile zip, string entryName, string text) {
            WriteEntry(zip, entryName, Encoding.UTF8.GetBytes(text));
        }
        
        public static void WriteEntry(this ZipFile zip, string entryName, byte[] data) {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data)) {
                // CommitUpdate runs inside the using block because the data source hands out this
                // stream, which must still be open when the update writes it.
                zip.BeginUpdate();
                zip.Add(new StreamDataSource() { Stream = stream }, entryName);
                zip.CommitUpdate();
            }
        }
        
        public static IEnumerable<ZipEntry> GetFileEntries(this ZipFile zip) {
            return zip.OfType<ZipEntry>().Where((e) => e.IsFile);
        }
        
        /// <summary>
        /// Wraps an existing stream so it can serve as the data source for ZipFile.Add.
        /// </summary>
        private class StreamDataSource : IStaticDataSource {
            
            public StreamDataSource() {
            }
            
            public Stream Stream { get; set; }
            
            public Stream GetSource() {
                return this.Stream;
            }
        }
    }
}
