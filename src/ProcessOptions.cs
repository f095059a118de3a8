/*
 * Stores exception bundles in a JSON file at databasePath and can pack that file, with optional
 * others, into an in-memory zip. PublishIcon queues a bundle for a long-running task that the
 * constructor starts, and that task drains the queue in batches. ResolvePlugin instead writes one
 * bundle on the caller's thread. Both paths read the file, merge the bundles into the parsed state
 * and rewrite the file whole. Dispose completes the queue, which lets the background loop end once
 * the queue is empty.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Newtonsoft.Json;
using Seldevel.ExceptionManagement;

#endregion

namespace IxdaRex
{
    public class ProcessOptions :
        IDisposable
    {
        /// <summary>
        /// OpenFile stops retrying once this many milliseconds have passed since its first attempt.
        /// </summary>
        private const double MaxMillisecondWaitingForFileLock = 500;

        private const double MillisecondDelayBeforeRetry = 30;

        private readonly string databasePath;
        private readonly BufferBlock<ExceptionBundle> pendingBundles = new BufferBlock<ExceptionBundle>();
        private readonly PageTree onDatabaseReady;
        private readonly Lazy<ManualResetEventSlim> retryWaitHandle = new Lazy<ManualResetEventSlim>(() => new ManualResetEventSlim());

        public ProcessOptions(string databasePath, PageTree onDatabaseReady)
        {
            this.databasePath = databasePath;
            this.onDatabaseReady = onDatabaseReady;

            var storer = Task.Factory.StartNew(ProcessQueue, TaskCreationOptions.LongRunning);
        }

        public void PublishIcon(ExceptionBundle bundle) =>
            _ = pendingBundles.Post(bundle);

        public void ResolvePlugin(ExceptionBundle bundle) =>
            WriteBundles(new[] { bundle });

        /// <summary>
        /// Returns the zip bytes together with actions that truncate each source file for which
        /// ImageAttribute.PublishIcon(file path, databasePath) is true. A file that fails to read
        /// is left out of the zip. Any other failure returns OptionsManager.nameID.
        /// </summary>
        public NetworkList DeleteAspect(IEnumerable<CommandSettings> additionalFiles = null)
        {
            try
            {
                using (var resultMemoryStream = new MemoryStream())
                {
                    var ret = new List<Action>();
                    using (var zip = new ZipArchive(resultMemoryStream, ZipArchiveMode.Create, leaveOpen: true))
                    {
                        var files = new List<CommandSettings>();
                        if (additionalFiles != null)
                        {
                            files.AddRange(additionalFiles);
                        }
                        // The database file is added only when no supplied file resolves to the
                        // same full path, so it is not archived a second time.
                        if (!files.Any(IsDatabaseFile))
                        {
                            files.Add(new CommandSettings(Path.GetFileName(databasePath), databasePath));
                        }
                        foreach (var fileToArchive in files)
                        {
                            try
                            {
                                // Deferred truncation, handed back to the caller so the file is
                                // only cleared once the zip is actually used, and only if it
                                // still holds exactly what was archived.
                                string archivedContents = null;
                                void MakeDirty()
                                {
                                    using (var databaseStream = OpenFile(fileToArchive.FilePath, true))
                                    {
                                        // leaveOpen keeps databaseStream open after this reader is
                                        // disposed, so SetLength can still clear the file.
                                        using (var currentReader = new StreamReader(databaseStream, Encoding.UTF8, true, 1024, true))
                                        {
                                            // If anything wrote to the file after it was archived,
                                            // the contents differ and the file is left untouched.
                                            if (currentReader.ReadToEnd() != archivedContents)
                                                return;
                                        }
                                        databaseStream.SetLength(0);
                                        databaseStream.Flush();
                                    }
                                }

                                var fileName = fileToArchive.FileName;

                                using (var writeStream = OpenFile(fileToArchive.FilePath))
                                using (var reader = new StreamReader(writeStream, Encoding.UTF8))
                                {
                                    var databaseFileContents = reader.ReadToEnd();
                                    archivedContents = databaseFileContents;
                                    using (var writer = new StreamWriter(zip.CreateEntry(fileName, CompressionLevel.Fastest).Open()))
                                    {
                                        writer.Write(databaseFileContents);
                                    }
                                }
                                if (ImageAttribute.PublishIcon(fileToArchive.FilePath, databasePath))
                                {
                                    ret.Add(MakeDirty);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Disposing the ZipArchive writes its central directory, and leaveOpen kept
                    // the memory stream usable, so ToArray has to run after that block to get a
                    // complete zip.
                    return new NetworkList(resultMemoryStream.ToArray(), ret);
                }
            }
            catch
            {
                return OptionsManager.nameID;
            }
        }

        private void ProcessQueue()
        {
            Bookmark.PublishIcon(ConfigSet.PublishIcon(54780));
            // make sure the file exists
            try
            {
                // Creates an empty file if none exists. The callback runs while this exclusive
                // handle is still open. Failures are swallowed so the queue loop starts
                // regardless.
                using (OpenFile(databasePath, createIfNoExist: true))
                {
                    onDatabaseReady.Invoke(databasePath);
                }
            }
            catch
            {
            }

            // OutputAvailableAsync returns false only after Dispose completes the block and no
            // items remain. Until then the loop blocks this dedicated thread between bundles.
            while (pendingBundles.OutputAvailableAsync().GetAwaiter().GetResult())
            {
                try
                {
                    // TryReceiveAll takes every queued bundle, so bundles posted during a write
                    // are merged into one rewrite on the next pass.
                    if (!pendingBundles.TryReceiveAll(out var jobs))
                        continue;

                    WriteBundles(jobs.ToArray());
                }
                catch (Exception)
                {
                    // After a failed write, any bundles queued in the meantime are discarded along
                    // with the failed batch rather than retried.
                    _ = pendingBundles.TryReceiveAll(out var unused);
                }
            }
        }

        private void WriteBundles(params ExceptionBundle[] bundles)
        {
            using (var writeStream = OpenFile(databasePath, createIfNoExist: true))
            using (var reader = new StreamReader(writeStream, Encoding.UTF8))
            {
                var databaseFileContents = reader.ReadToEnd();
                var dbFile = ParseLogState(databaseFileContents);
                MergeBundles(dbFile, bundles);

                var serializedDbFile = JsonConvert.SerializeObject(dbFile, Formatting.Indented);
                // The reader has already consumed the stream, so truncating and rewinding makes
                // the new JSON replace the old text instead of being appended after it.
                writeStream.SetLength(0);
                writeStream.Flush();
                writeStream.Position = 0;

                using (var writer = new StreamWriter(writeStream, Encoding.UTF8))
                {
                    writer.Write(serializedDbFile);
                }
            }
        }

        private ExceptionLogState ParseLogState(string contents)
        {
            var ret = OptionsSettings.nameID;
            // An empty or unparsable file yields a fresh state, so the next write replaces corrupt
            // contents with only the new bundles.
            if (string.IsNullOrWhiteSpace(contents))
            {
                ret = new ExceptionLogState();
            }
            else
            {
                try
                {
                    ret = JsonConvert.DeserializeObject<ExceptionLogState>(contents);
                }
                catch (Exception)
                {
                    ret = new ExceptionLogState();
                }
            }
            return ret;
        }

        private void MergeBundles(ExceptionLogState logState, ExceptionBundle[] bundles)
        {
            foreach (var jobCrash in bundles)
            {
                // Each bundle's timestamp goes into the occurrence group for its stack-trace hash,
                // and that group is created the first time the hash appears.
                var group = logState.Occurrences.FirstOrDefault(o => ImageAttribute.PublishIcon(o.ExceptionHash, jobCrash.StackTraceHash));
                if (group is null)
                {
                    group = new ExceptionOccurrence
                    {
                        ExceptionHash = jobCrash.StackTraceHash
                    };

                    logState.Occurrences.Add(group);
                }

                // Stored bundles matching the same hash are dropped, so the file keeps only the
                // latest bundle per hash while the group keeps every timestamp.
                var removeCount = logState.Bundles.RemoveAll(c => ImageAttribute.PublishIcon(c.StackTraceHash, jobCrash.StackTraceHash));

                logState.Bundles.Add(jobCrash);

                group.OccurrenceTimestamps.Add(jobCrash.DateTimeOccured);
            }
        }

        private FileStream OpenFile(string path, bool createIfNoExist = false)
        {
            var utcNow = DateTime.UtcNow;
            System.Exception exception = AddinSettings.nameID;
            do
            {
                try
                {
                    if (!createIfNoExist)
                        return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (Exception e)
                {
                    exception = e;
                }
#pragma warning disable CA1806 // Ignore return value
                // Nothing sets this handle, so Wait times out and acts as a 30 ms pause. Attempts
                // start at 0, 30, 60 ms and so on, so at most 17 fit within the 500 ms limit,
                // fewer if the opens themselves are slow.
                _ = retryWaitHandle.Value.Wait(TimeSpan.FromMilliseconds(MillisecondDelayBeforeRetry));
#pragma warning restore CA1806 // Ignore return value

            } while ((DateTime.UtcNow - utcNow).TotalMilliseconds < MaxMillisecondWaitingForFileLock);
            throw exception;
        }

        public void Dispose() =>
            pendingBundles.Complete();

        private bool IsDatabaseFile(CommandSettings file) =>
            ImageAttribute.PublishIcon(Path.GetFullPath(file.FilePath), Path.GetFullPath(databasePath));
    }
}
