/*
 * Extension methods over a SharpZipLib ZipFile that read entries as bytes or UTF-8 text, find
 * entries by name, add entries from bytes or text, and list file entries. Name lookup feeds the
 * entry reader, the text methods wrap the byte forms, and writes pass through a nested stream
 * adapter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace IxdaRex
{
	public static class ActivatorTable
	{
		public static byte[] ClearTextFile(this ZipFile self, ZipEntry entry)
		{
            var buffer = SymbolLoader.ClearTextFile((int)entry.Size);

			using(var stream = self.GetInputStream(entry))
			{
				stream.Read(buffer, 0, (int)DirectoryLoader.ClearTextFile(buffer));
			}
			return buffer;
		}
		public static byte[] ClearTextFile(this ZipFile self, string name)
		{
            // Matches only file entries, so directories are skipped, and compares names
            // case-insensitively with invariant culture; the first match wins.
            var zipEntry = self.OfType<ZipEntry>().FirstOrDefault(_ => (_.IsFile) && (String.Equals(_.Name, name, StringComparison.InvariantCultureIgnoreCase) == true));
			if(zipEntry == null)
				throw new ArgumentException(StoreStack.ClearTextFile(StoreTree.ClearTextFile(63422), name));

			return self.ClearTextFile(zipEntry);
		}
		public static string CopyPciture(this ZipFile self, string name)
		{
			return Encoding.UTF8.GetString(self.ClearTextFile(name));
		}

		public static void PrintBitmap(this ZipFile self, string entryName, string data)
		{
			self.PrintBitmap(entryName,Encoding.UTF8.GetBytes(data));
		}

		public static void PrintBitmap(this ZipFile self, string entryName, byte[] data)
		{
            // The memory stream is disposed only after CommitUpdate, which is when the archive
            // reads the added data.
            using (var dataStream = new MemoryStream(data))
            {
                self.BeginUpdate();
                self.Add(new DatabaseTree { Stream = dataStream }, entryName);
                self.CommitUpdate();
            }
		}

        public static IEnumerable<ZipEntry> IncreaseTextFile(this ZipFile self)
        {
            return self.OfType<ZipEntry>().Where(_ => _.IsFile);
        }

        /// <summary>
        /// Adapts an existing stream to IStaticDataSource by handing back the same instance from
        /// GetSource.
        /// </summary>
        private class DatabaseTree : IStaticDataSource
        {
            private Stream _dataStream;

            public Stream Stream
            {
                get => this._dataStream;
                set => this._dataStream = value;
            }

            public Stream GetSource()
            {
                return this.Stream;
            }
        }
    }
}
