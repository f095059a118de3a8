namespace IxdaRex
{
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

    /// <summary>
    /// Collects exceptions on a background thread and merges them into the exception log file.
    /// </summary>
    public class FormStack : IDisposable
    {
        /// <summary>
        /// The amount of milliseconds to wait for the exception log file to become available
        /// </summary>
        private const double MaxWaitMilliseconds = 500;

        /// <summary>
        /// The number of milliseconds to wait in between performing file availability checks
        /// </summary>
        private const double RetryIntervalMilliseconds = 30;

        /// <summary>
        /// The buffer that holds exceptions which need to be merged into the exception log file
        /// </summary>
        private readonly BufferBlock<ExceptionBundle> pendingExceptions = new BufferBlock<ExceptionBundle>();

        /// <summary>
        /// The full path to the exception log file this instance is consuming
        /// </summary>
        private readonly string logFilePath;

        /// <summary>
        /// The callback invoked with the exception log path once the file has been opened
        /// </summary>
        private readonly ViewProvider viewProvider;

        /// <summary>
        /// The event used to pause between file availability checks.
        /// </summary>
        private readonly Lazy<ManualResetEventSlim> waitEvent = new Lazy<ManualResetEventSlim>(() => new ManualResetEventSlim());

        /// <summary>
        /// Initializes a new instance of the <see cref="FormStack"/> class.
        /// </summary>
        /// <param name="logFilePath">The path to the exception log file.</param>
        /// <param name="viewProvider">The callback invoked with the exception log path once it is available</param>
        public FormStack(string logFilePath, ViewProvider viewProvider)
        {
            this.logFilePath = logFilePath;
            this.viewProvider = viewProvider;

            // LongRunning because ProcessQueue blocks for the lifetime of this instance.
            var dispatchTask = Task.Factory.StartNew(this.ProcessQueue, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Add a single exception to the exception log
        /// </summary>
        /// <param name="bundle">The ExceptionBundle to add to the log</param>
        public void ReduceMethod(ExceptionBundle bundle)
        {
            // Post returns false once Dispose has completed the buffer, so bundles reported after
            // Dispose are dropped.
            var success = this.pendingExceptions.Post(bundle);
        }

        /// <summary>
        /// Merges a single exception into the exception log file immediately, on the calling thread.
        /// </summary>
        /// <param name="bundle">The ExceptionBundle to add to the log</param>
        public void UncheckGroup(ExceptionBundle bundle)
        {
            // This path bypasses the queue. The caller blocks for up to the retry window and gets
            // the open failure if the log stays locked.
            var bundles = GroupManager.ReduceMethod(1);
            bundles[0] = bundle;
            this.MergeIntoLog(bundles);
        }

        /// <summary>
        /// Packs the exception log file, together with any additional log files, into a zip archive.
        /// </summary>
        /// <param name="additionalLogs">Additional log files to include in the archive.</param>
        /// <returns>The archive and the actions which empty the packed logs; or the fallback value if the archive could not be built.</returns>
        public XmlFileDesigner UpdateMemory(IEnumerable<GroupContext> additionalLogs = null)
        {
            try
            {
                using (var outStream = new System.IO.MemoryStream())
                {
                    var saveRecovery = new List<Action>();
                    // leaveOpen is true so outStream survives the archive's disposal; the archive
                    // must be disposed before ToArray so the zip's central directory is written.
                    using (var actualArchive = new ZipArchive(outStream, ZipArchiveMode.Create, true))
                    {
                        // build a list of logs we want to play with
                        List<GroupContext> interestingLogs = new List<GroupContext>();
                        if (additionalLogs != null)
                        {
                            interestingLogs.AddRange(additionalLogs);
                        }
                        // The exception log is always packed, but only once, even when the caller
                        // already lists it.
                        if (!interestingLogs.Any(this.IsExceptionLogFile))
                        {
                            interestingLogs.Add(new GroupContext(Path.GetFileName(this.logFilePath), this.logFilePath));
                        }

                        // process those logs and add them to the archive
                        foreach (var log in interestingLogs)
                        {
                            // A log that cannot be opened within the retry window or read is left
                            // out of the archive, and no emptying action is queued for it.
                            try
                            {
                                var fullName = log.FileName;
                                var filePath = log.FilePath;
                                string archivedContents = null;
                                using (var sourceFile = this.OpenFile(filePath))
                                {
                                    using (var sr = new StreamReader(sourceFile, Encoding.UTF8))
                                    {
                                        var logEntryContents = sr.ReadToEnd();
                                        archivedContents = logEntryContents;
                                        using (var newExceptionLog = actualArchive.CreateEntry(fullName, CompressionLevel.Fastest).Open())
                                        {
                                            using (var sw = new StreamWriter(newExceptionLog))
                                            {
                                                sw.Write(logEntryContents);
                                            }
                                        }
                                    }
                                }

                                // queue the file to be emptied once the caller has handled the archive
                                if (AspectTable.ReduceMethod(filePath, this.logFilePath))
                                {
                                    saveRecovery.Add(
                                        () =>
                                        {
                                            // This runs only when the caller invokes it, and it
                                            // throws if the file stays locked past the retry
                                            // window.
                                            var workingLog = this.OpenFile(filePath, true);
                                            try
                                            {
                                                // Emptied only if it still holds exactly what was archived.
                                                using (var currentReader = new StreamReader(workingLog, Encoding.UTF8, true, 1024, true))
                                                {
                                                    if (currentReader.ReadToEnd() != archivedContents)
                                                        return;
                                                }
                                                workingLog.SetLength(0);
                                                workingLog.Flush();
                                            }
                                            finally
                                            {
                                                ((IDisposable)workingLog)?.Dispose();
                                            }
                                        });
                                }

                            }
                            catch
                            {
                                // OK
                            }
                        }
                    }

                    // This runs after the archive's using block, so the bytes form a complete zip.
                    return new XmlFileDesigner(outStream.ToArray(), saveRecovery);
                }
            }
            catch
            {
                // give up
                return CommandQueue.Value;
            }
        }

        /// <summary>
        /// Performs the tasks for the infinitely looping task which performs tasks on a background thread.
        /// </summary>
        private void ProcessQueue()
        {
            ImageConverter.ReduceMethod(ImageStream.ReduceMethod(55570));
            // wait for the file to become available
            try
            {
                // The exclusive open creates the file if missing, and the callback runs while it
                // is held. Any failure is swallowed so queue processing still starts.
                var keepLock = this.OpenFile(this.logFilePath, true);
                try
                {
                    this.viewProvider(this.logFilePath);
                }
                finally
                {
                    keepLock?.Dispose();
                }
            }
            catch
            {
                // eghh... oh wells
            }

            // OutputAvailableAsync turns false only after Complete has been called and the buffer
            // is drained, so pending bundles are still merged after Dispose. Blocking here is
            // acceptable because this loop owns a long-running thread.
            while (DataflowBlock.OutputAvailableAsync(this.pendingExceptions).GetAwaiter().GetResult())
            {
                // Any failure is caught so the loop keeps running; only Dispose ends it.
                try
                {
                    IList<ExceptionBundle> incomingExceptions;

                    if (!MenuItemDesigner.ReduceMethod(this.pendingExceptions, out incomingExceptions))
                    {
                        continue;
                    }

                    this.MergeIntoLog(incomingExceptions.ToArray());
                }
                catch (Exception)
                {
                    IList<ExceptionBundle> incomingExceptions;
                    MenuItemDesigner.ReduceMethod(this.pendingExceptions, out incomingExceptions);
                }
            }
        }

        /// <summary>
        /// Performs the tasks involved with merging incoming exceptions with the exceptions already contained by the exception log file.
        /// </summary>
        /// <param name="bundles">Exceptions which need to be merged with the exception log file.</param>
        private void MergeIntoLog(params ExceptionBundle[] bundles)
        {
            // The exclusive open is held across the whole read-merge-write, so no other writer can
            // change the file between reading and rewriting it.
            using (var lockedFile = this.OpenFile(this.logFilePath, true))
            {
                using (var reader = new StreamReader(lockedFile, Encoding.UTF8))
                {
                    var existingJsonData = reader.ReadToEnd();
                    var exceptionLog = this.ParseLog(existingJsonData);

                    this.MergeExceptions(exceptionLog, bundles);

                    var newJsonData = JsonConvert.SerializeObject(exceptionLog, Formatting.Indented);

                    // Truncate before writing so a shorter JSON document leaves no stale tail from
                    // the old content, and rewind because the reader has left the position at the
                    // end.
                    lockedFile.SetLength(0);
                    lockedFile.Flush();
                    lockedFile.Position = 0;

                    using (var sw = new StreamWriter(lockedFile, Encoding.UTF8))
                    {
                        sw.Write(newJsonData);
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes the json found in the json parameter. If no valid json was found, a blank ExceptionLogState instance is returned.
        /// </summary>
        /// <param name="json">The data from the existing file, if any.</param>
        /// <returns>A fresh and healthy exception log.</returns>
        private ExceptionLogState ParseLog(string json)
        {
            var exceptionLog = BuilderFactory.Value;

            // Empty or unparseable content yields a fresh log, so the next write replaces a
            // corrupt file and its content is lost.
            if (string.IsNullOrWhiteSpace(json))
            {
                exceptionLog = new ExceptionLogState();
            }
            else
            {
                try
                {
                    exceptionLog = JsonConvert.DeserializeObject<ExceptionLogState>(json);
                }
                catch (Exception)
                {
                    exceptionLog = new ExceptionLogState();
                }
            }

            return exceptionLog;
        }

        /// <summary>
        /// Takes an exception log which was deserialized from the exception log file, and merges the supplied Exceptions into it,
        /// performing obvious cleanup tasks, such as removing duplicates.
        /// </summary>
        /// <param name="exceptionLog">The exception log to which the caller's exceptions should be merged.</param>
        /// <param name="bundles">The exceptions which the caller wants to log.</param>
        private void MergeExceptions(ExceptionLogState exceptionLog, params ExceptionBundle[] bundles)
        {
            foreach (var s in bundles)
            {
                // Each stack trace hash gets one occurrence entry whose timestamps grow on every
                // report. For example, three bundles with the same hash give one occurrence with
                // three timestamps and one stored bundle, the last of the three.
                var knownOccurrence = exceptionLog.Occurrences.FirstOrDefault(ko => AspectTable.ReduceMethod(ko.ExceptionHash, s.StackTraceHash));

                if (knownOccurrence == null)
                {
                    knownOccurrence = new ExceptionOccurrence { ExceptionHash = s.StackTraceHash };
                    exceptionLog.Occurrences.Add(knownOccurrence);
                }

                // keep only the latest bundle for this stack trace
                var removed = exceptionLog.Bundles.RemoveAll(b => AspectTable.ReduceMethod(b.StackTraceHash, s.StackTraceHash));

                exceptionLog.Bundles.Add(s);
                knownOccurrence.OccurrenceTimestamps.Add(s.DateTimeOccured);
            }
        }

        /// <summary>
        /// Opens the specified file, retrying for a short while if it is in use; creates the file if asked and it doesn't exist
        /// </summary>
        /// <param name="path">The full path of the file to open.</param>
        /// <param name="exclusive">if set to <c>true</c>, opens the file exclusively for reading and writing, creating it if it does not exist.</param>
        /// <returns>FileStream.</returns>
        private FileStream OpenFile(string path, bool exclusive = false)
        {
            // With a 30 ms pause and a 500 ms window, this makes at most about 17 attempts before
            // giving up.
            var now = DateTime.UtcNow;
            Exception lastException = ClientQueue.Value;
            double delta;

            do
            {
                try
                {
                    // In shared mode, FileMode.Open fails on a missing file, so a missing file is
                    // retried for the whole window and then the last error is thrown.
                    return exclusive
                               ? File.Open(
                                   path,
                                   FileMode.OpenOrCreate,
                                   FileAccess.ReadWrite,
                                   FileShare.None)
                               : File.Open(
                                   path,
                                   FileMode.Open,
                                   FileAccess.Read,
                                   FileShare.Read);
                }
                catch (Exception x)
                {
                    lastException = x;
                }

                // The event is never set, so Wait always times out and acts as a fixed pause. Lazy
                // defers creating it until the first retry.
                this.waitEvent.Value.Wait(TimeSpan.FromMilliseconds(FormStack.RetryIntervalMilliseconds));
                // Elapsed time is measured from the first attempt on the UTC clock, so local clock
                // shifts do not stretch or cut the window.
                delta = (DateTime.UtcNow - now).TotalMilliseconds;
            }
            while (delta < FormStack.MaxWaitMilliseconds);

            throw lastException;
        }

        /// <summary>
        /// Stops accepting new exceptions.
        /// </summary>
        public void Dispose()
        {
            // Bundles already buffered are still merged; new ones are rejected.
            this.pendingExceptions.Complete();
        }

        /// <summary>
        /// Determines whether the given log refers to the exception log file of this instance.
        /// </summary>
        /// <param name="log">The item contains the file path.</param>
        /// <returns>true if the log is the exception log file.</returns>
        private bool IsExceptionLogFile(GroupContext log)
        {
            // Both paths are expanded to full form first, so relative and absolute spellings of
            // the same file are compared alike.
            return AspectTable.ReduceMethod(Path.GetFullPath(log.FilePath), Path.GetFullPath(this.logFilePath));
        }
    }
}
