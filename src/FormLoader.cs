/*
 * Serializes a trace data set into a binary file stream, running the whole job inside a private
 * constructor that ReduceMethod starts on the thread pool. The Create* methods run first and fill
 * the shared fields: the fixed file descriptor, the header record, the sample tables with their
 * host tables, the array of sample times and the comment list. The constructor then writes
 * everything in a fixed order. The file descriptor goes first and is not compressed. Everything
 * after it is written through a DeflateStream behind a two-byte zlib header, because IsCompressed
 * is set to true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Seldevel.Model;


namespace IxdaRex
{
    public class FormLoader
    {
        private StreamEventArgs fileBaseType;
        private ActionList fileActionList;
        private uint licenseHash;
        private List<PcitureOptions> sampleTable;
        private double[] sampleTimes;
        private List<ToolboxManager> hostTable;
        private List<IconSet> traceComment;

        /// <summary>
        /// Does all of its work on construction and keeps no result, so each instance serves one
        /// save. fileStream stays open afterwards because every writer and the DeflateStream are
        /// created with leaveOpen set to true.
        /// </summary>
        private FormLoader(ConditionAttribute traceData, Stream fileStream, string licenseName, OptionsCollection platform, string os, string build,
            int allSample, AddinFactory options = null)
        {
            // An empty or null license name gives a hash of 0, which is still written into the
            // body below.
            licenseHash = !string.IsNullOrEmpty(licenseName) ? EmulatorEditor.UncheckGroup(System.Text.Encoding.UTF8.GetBytes(licenseName)) : 0;

            CreateSaveFileBaseType(traceData.Entities);

            CreateSaveHostName(traceData.Entities, traceData.Hosts, platform, os, build);

            // All tables must be complete before any byte is written, since counts such as
            // hostTable.Count come ahead of the rows they describe.
            CreateSampleTable(traceData, allSample, options);

            var bw = new BinaryWriter(fileStream, System.Text.Encoding.UTF8, true);
            fileBaseType.UncheckGroup(bw);
            DeflateStream deStream = null;
            if (fileBaseType.IsCompressed)
            {
                // DeflateStream emits raw deflate data, so the zlib header bytes are written by
                // hand before compression starts.
                var header = ToolbarProvider.ReduceMethod(2);
                header[0] = 0x78;
                header[1] = 0x9C;
                bw.Write(header); // zlib header
                bw.Flush();
                // Disposing this writer flushes it into fileStream, which stays open, so the
                // compressed writer can carry on at the next byte.
                bw.Dispose();

                deStream = new DeflateStream(fileStream, CompressionMode.Compress, true);
                bw = new BinaryWriter(deStream, System.Text.Encoding.UTF8, true);
            }
            //写入首部+轨迹数据
            fileActionList.UncheckGroup(bw);


            // The body layout is: the license hash, the host count, the sample table count, each
            // sample table, the sample times, each host and then the comments. Any reader must
            // follow the same order.
            bw.Write(licenseHash);
            bw.Write(hostTable.Count);
            bw.Write(sampleTable.Count);
            foreach (var data in sampleTable)
            {
                bw.Write(data.HopCount);
                bw.Write(data.SampleStart);
                bw.Write(data.SampleEnd);
                // Each hop takes four bytes of host index, so a route with 3 hops writes a 12-byte
                // block.
                var array = ToolbarProvider.ReduceMethod(data.HopCount * 4);
                Buffer.BlockCopy(data.HostIndexes.ToArray(), 0, array, 0, (int)DeploymentEventArgs.ReduceMethod(array));
                bw.Write(array);
            }

            // The value stored here is one less than the count used to size the time buffer on the
            // next line. That buffer holds 8 bytes per double.
            bw.Write((int)StubProvider.ReduceMethod(sampleTimes) - 1);
            var bytes = ToolbarProvider.ReduceMethod((int)StubProvider.ReduceMethod(sampleTimes) * 8);
            Buffer.BlockCopy(sampleTimes, 0, bytes, 0, (int)DeploymentEventArgs.ReduceMethod(bytes));
            bw.Write(bytes);

            foreach (var item in hostTable)
            {
                ToolboxScope.LoadPackage(bw, item.IPAddress);
                ToolboxScope.LoadPackage(bw, item.HostName);
                ToolboxScope.LoadPackage(bw, item.UniqueID);
                bw.Write(item.SampleCount);
                bw.Write(item.StartOffset);

                // Latencies are written at two bytes each, so SampleCount must equal the number of
                // Int16 values CreateHosts added.
                var array = ToolbarProvider.ReduceMethod(item.SampleCount * 2);
                Buffer.BlockCopy(item.Latencies.ToArray(), 0, array, 0, (int)DeploymentEventArgs.ReduceMethod(array));
                bw.Write(array);
            }

            //写入注释数目
            bw.Write(traceComment.Count);
            foreach (var item in traceComment)
            {
                ToolboxScope.LoadPackage(bw, item.Comment);
                bw.Write(item.SampleNum);
                bw.Write(item.HostNum);
            }

            bw.Flush();
            bw.Dispose();

            // Disposed last, after the writer has flushed, so that the final deflate block reaches
            // fileStream.
            deStream?.Dispose();
        }

        /// <summary>
        /// Public entry point that returns at once with a Task. The lock on traceData.Entities
        /// holds for the whole save, so other code that locks the same object cannot run alongside
        /// it.
        /// </summary>
        public static Task ReduceMethod(ConditionAttribute traceData, Stream fileStream, string licenseName, OptionsCollection platform, string os, string build,
            int allSample, AddinFactory options = null) => Task.Run(() =>
            {
                lock (traceData.Entities)
                {
                    new FormLoader(traceData, fileStream, licenseName, platform, os, build, allSample, options);
                }
            });

        #region Save
        private void CreateSaveFileBaseType(TreeNodeStream traceData)
        {
            // These values are fixed. Because IsCompressed is always true here, the constructor
            // always takes the compressed branch.
            fileBaseType = new StreamEventArgs
            {
                FileId = 0xFF,
                HeaderString = ImageStream.ReduceMethod(54567),
                FileVersion = 4.10m,
                IsCompressed = true
            };
        }

        /// <summary>
        ///     文件的包头
        /// </summary>
        private void CreateSaveHostName(TreeNodeStream traceData, Seldevel.Model.Hosts hosts, OptionsCollection platform, string os, string build)
        {
            // The time is taken once so that TimeOffset can use GetUtcOffset, which includes
            // daylight saving at save time. TimeZone is built from BaseUtcOffset, which leaves
            // daylight saving out.
            var fileTimeTemp = DateTime.Now;

            fileActionList = new ActionList
            {
                Version = 1.00m,
                Platform = platform,
                OS = os,
                Build = build,
                OriginalTarget = hosts.TargetHost.AliasName,
                TargetIP = hosts.TargetHost.IPAddress.ToString(),
                TargetName = hosts.TargetHost.HostName,
                TimeZone = PackageConverter.ReduceMethod(ImageStream.ReduceMethod(54616), TimeZoneInfo.Local.BaseUtcOffset.TotalHours.ToString().Replace(ImageStream.ReduceMethod(12527), ImageStream.ReduceMethod(8768))),
                TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(fileTimeTemp).TotalMinutes,
                TimeOfSave = ToolboxScope.UncheckGroup(DateTime.UtcNow)
            };
        }

        /// <summary>
        /// Gives the address text unless EmulatorType.ReduceMethod flags the address, in which case
        /// a fixed string is used.
        /// </summary>
        private string GetIPAddressText(IPAddress ipAddress) => !EmulatorType.ReduceMethod(ipAddress) ? ipAddress.ToString() : ImageStream.ReduceMethod(12419);

        /// <summary>
        /// Resets the host, sample and comment lists, so each save starts empty. When the options
        /// check passes and the range is longer than allSample, only the last allSample entries are
        /// kept.
        /// </summary>
        private void CreateSampleTable(ConditionAttribute file, int allSample, AddinFactory options = null)
        {
            hostTable = new List<ToolboxManager>();
            sampleTable = new List<PcitureOptions>();
            traceComment = new List<IconSet>();

            IEnumerable<MenuList> range;
            if (ViewManager.ReduceMethod(options, DeploymentContext.Value))
            {
                range = file.EditPath(options, allSample);
                if (allSample > 0 && range.Count() > allSample)
                {
                    range = range.Skip(range.Count() - allSample);
                }
            }
            else
            {
                range = file.EditPath(allSample);
            }
            if (range.Count() == 0)
            {
                // An empty range ends the save before any byte is written.
                throw new ControlEditor(ImageStream.ReduceMethod(54623));
            }

            // Sizes the time array for one slot per entry, one extra per start trace, and one more
            // when the first entry is not a start trace. Example: 5 entries with 2 start traces,
            // the first being one of them, give 7 slots.
            var nSizeOfTraceData = range.Count() + range.Count(t => t.IsStartTrace);
            if (!range.First().IsStartTrace)
            {
                nSizeOfTraceData++;
            }

            sampleTimes = NodeDictionary.ReduceMethod(nSizeOfTraceData);
            CreateSampleTablePackage(file, range);
            CreateTraceComment(file);
        }

        private void CreateTraceComment(ConditionAttribute file)
        {
            // Only comments that are not deleted are kept, and HostNum is left at its default.
            foreach (var item in file.Entities.Comments.IncreaseActivity(w => !w.Deleted))
            {
                var comm = new IconSet();

                var index = file.Entities.SampleSets.TestActivity(item.Date);

                // A negative index is complemented to a position, in the style of BinarySearch: -4
                // becomes 3.
                index = index < 0 ? ~index : index;
                comm.SampleNum = index;
                comm.Comment = item.Contents;
                traceComment.Add(comm);
            }
        }

        /// <summary>
        /// Only complete entries are written. ptStart counts sample positions and nSizeOfList
        /// counts filled time slots. Trace: a first entry that is a start trace takes a slot at 0
        /// and its time at 1, leaving ptStart at 1. A plain entry takes time 2 and ptStart 2. A
        /// later start trace takes slot 3 and time 4, leaving ptStart at 4, so it uses two
        /// positions.
        /// </summary>
        private void CreateSampleTablePackage(ConditionAttribute file, IEnumerable<MenuList> batchdata)
        {
            var hostMap = new Dictionary<string, int>(file.Hosts.Count);
            MenuList prevItem = null;
            PcitureOptions ptItem = null;
            int ptStart = 0;
            int nSizeOfList = 0;
            foreach (var item in batchdata)
            {
                //如果当前包完整
                if (item.IsComplete)
                {
                    // A new sample table starts whenever the entry's route object differs, by
                    // reference, from the previous entry's.
                    if ((prevItem == null) || !ReferenceEquals(item.ReduceMethod, prevItem.ReduceMethod))
                    {
                        var numberOfhops = item.ReduceMethod.Hosts.LastHopNumber;
                        ptItem = new PcitureOptions
                        {
                            SampleStart = ptStart,
                            HopCount = item.ReduceMethod.Hosts.LastHopNumber,
                            HostIndexes = AssemblyConverter.ReduceMethod(numberOfhops)
                        };
                        sampleTable.Add(ptItem);

                        CreateHostConfig(file, item, ptStart, hostMap, file.Entities, ptItem, numberOfhops);
                    }

                    // The first written entry always gets a slot time, even if it is not a start
                    // trace. This matches the extra slot counted in CreateSampleTable.
                    if (item.IsStartTrace || nSizeOfList == 0)
                    {
                        var slot = MenuItemManager.ReduceMethod(item.TraceDatime, item.TraceInterval);
                        sampleTimes[nSizeOfList++] = ToolboxScope.UncheckGroup(slot);

                        // This means we have already added a timestamp for this sample in the previous loop
                        if (ptStart != 0)
                            ptStart++;
                    }

                    //结束包
                    ptItem.SampleEnd = ptStart + 1;

                    sampleTimes[nSizeOfList++] = ToolboxScope.UncheckGroup(item.TraceDatime);
                    ptStart++;

                    CreateHosts(item, ptStart, hostMap, file.Entities, file.Hosts);
                    prevItem = item;
                }
            }
        }

        /// <summary>
        /// Maps each hop of a route to a row of hostTable. The key is the host ID plus the host's
        /// occurrence count within this route, so a host at hops 2 and 5 gets two rows. hostMap is
        /// shared across routes, so the same key in a later route reuses its row.
        /// </summary>
        private void CreateHostConfig(ConditionAttribute file, MenuList batch, int hostStart, Dictionary<string, int> hostMap, TreeNodeStream samples, PcitureOptions ptItem,
            ushort dwHostCount)
        {
            var usedHosts = new Dictionary<AssistantDictionary, int>();

            for (var i = 0; i < dwHostCount; i++)
            {
                var name = string.Empty;
                if (!batch.ReduceMethod.Hosts.TryGetHost((ushort)(i + 1), out AssistantDictionary host))
                {
                    // Hops with no host fall back to the shared EmptyHost, which is then keyed
                    // like any other host.
                    host = file.Hosts.EmptyHost;
                }

                var dwOccurrence = 0;
                if (usedHosts.TryGetValue(host, out var val))
                {
                    dwOccurrence = ++val;
                }
                else
                {
                    dwOccurrence = 1;
                }
                usedHosts[host] = dwOccurrence;
                name = ImageInvoker.ReduceMethod(host.HostID, ImageStream.ReduceMethod(4276), dwOccurrence);

                if (!hostMap.TryGetValue(name, out var dwHostIndex))
                {
                    var sUniqueHostName = ComponentDictionary.ReduceMethod(ImageStream.ReduceMethod(54692),
                        BitConverter.ToString(BitConverter.GetBytes(host.HostID)).Replace(ImageStream.ReduceMethod(12419), string.Empty),
                        ImageStream.ReduceMethod(12419),
                        BitConverter.ToString(BitConverter.GetBytes(file.GetHashCode())).Replace(ImageStream.ReduceMethod(12419), string.Empty));
                    dwHostIndex = hostTable.Count;
                    hostMap.Add(name, dwHostIndex);
                    // A new row starts at the current sample position. The List argument here only
                    // sets the capacity, not the element count.
                    var ph = new ToolboxManager
                    {
                        IPAddress = GetIPAddressText(host.IPAddress),
                        HostName = !EmulatorType.ReduceMethod(host.IPAddress) ? host.PreferredName : string.Empty,
                        UniqueID = sUniqueHostName,
                        StartOffset = hostStart,
                        Latencies = new List<Int16>(hostStart)
                    };
                    hostTable.Add(ph);
                }

                ptItem.HostIndexes[i] = dwHostIndex;
            }
        }

        /// <summary>
        /// Adds one latency per hop of the entry at sample position nHostCount. The keys are built
        /// the same way as in CreateHostConfig, and they must stay identical, or the hostMap lookup
        /// below throws.
        /// </summary>
        private void CreateHosts(MenuList batch, int nHostCount, Dictionary<string, int> hostMap, TreeNodeStream p_trace, Seldevel.Model.Hosts hosts)
        {
            var usedHosts = new Dictionary<AssistantDictionary, int>();
            foreach (var hh in batch.ReduceMethod.Hosts)
            {
                var hostOrder = hh.Key;
                var host = hh.Value;
                string nameIndex = string.Empty;

                var occurrenceNum = 0;
                if (usedHosts.TryGetValue(host, out var val))
                {
                    occurrenceNum = ++val;
                }
                else
                {
                    occurrenceNum = 1;
                }
                usedHosts[host] = occurrenceNum;
                nameIndex = ImageInvoker.ReduceMethod(host.HostID, ImageStream.ReduceMethod(4276), occurrenceNum);

                float fLatency;

                if (!batch.HostLatencies.TryGetValue(hostOrder, out fLatency))
                {
                    // A hop without a measured latency gets NetworkSet.pathHandle instead.
                    fLatency = NetworkSet.pathHandle;
                }

                var ph = hostTable[hostMap[nameIndex]];
                // The row already reaches this position. That is tolerated only for EmptyHost. Any
                // other host raises an error.
                if (ph.SampleCount + ph.StartOffset >= nHostCount)
                {
                    if (!ReferenceEquals(host, hosts.EmptyHost))
                    {
                        throw new ControlEditor(ImageStream.ReduceMethod(54701));
                    }
                }
                else
                {
                    // For a start trace, the row is first given a latency of
                    // NetworkSet.versionLength for the slot position, then the real latency. This
                    // keeps both rows aligned with the two positions used in
                    // CreateSampleTablePackage.
                    if (batch.IsStartTrace && nHostCount > 2)
                    {
                        ph.ReduceMethod(nHostCount - 2, ToolboxScope.StreamFactory.versionLength);
                        ph.Latencies.Add(ToolboxScope.ClearOutline(NetworkSet.versionLength));
                        ph.SampleCount++;
                    }
                    else
                    {
                        ph.ReduceMethod(nHostCount - 1, ToolboxScope.StreamFactory.versionLength);
                    }

                    ph.Latencies.Add(ToolboxScope.ClearOutline(fLatency));
                    ph.SampleCount++;
                }
            }
        }
        #endregion
    }
}
