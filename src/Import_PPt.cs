using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Model;
using Seldevel.Net;
using Seldevel.Support;

namespace IxdaRex
{
    /// <summary>
    /// Parses one trace file into the Ppt* properties, then copies hosts, routes, sample sets and
    /// comments into a plot. Instances are made only by Import, one per call, so the reader state
    /// is never shared.
    /// </summary>
    public class Import_PPt
    {
        /// <summary>
        /// Replaced by a decompressing reader once the header is read, so every later read must go
        /// through this field and not the original stream.
        /// </summary>
        private BinaryReader ppBinIn;

        private Import_PPt()
        {
        }

        /// <summary>
        /// Header of the trace file.
        /// </summary>
        public FileHeader PptHeader { get; private set; }

        /// <summary>
        /// Settings stored with the trace: target and time offset.
        /// </summary>
        public IxdaRexSettings PptMetadata {get; set; }

        /// <summary>
        /// CRC stored in the file. It is checked against the CRC of the expected path.
        /// </summary>
        public uint PptCRC { get; set; }

        /// <summary>
        /// Number of hosts
        /// </summary>
        public int PptHostCount { get; set; }

        /// <summary>
        /// Number of routes.
        /// </summary>
        public int PptRouteCount { get; set; }

        /// <summary>
        /// Routes of the trace. Each route holds its hop count, its first and last sample
        /// and the index of the host at each hop.
        /// </summary>
        public List<Route> PptRoutes { get; set; }

        /// <summary>
        /// Total count of pings in the plot
        /// </summary>
        public int PptTotalSampleCount { get; set; }

        /// <summary>
        /// The time of each sample.
        /// </summary>
        public List<DateTime> PptSampleTimes { get; set; }

        /// <summary>
        /// All hosts: HostID, HostAddress, HostName, UniqueID, SampleCount, Offset, Latencies[]
        /// </summary>
        public List<DisplayData> PptHosts { get; set; }

        /// <summary>
        /// Number of comments.
        /// </summary>
        public int PptCommentCount { get; set; }

        /// <summary>
        /// Returns the list of user comments in the plot.
        /// </summary>
        public List<ArchiveOptions> PptComments { get; set; }

        /// <summary>
        /// Reads a count whose width depends on the file version: one byte (0 to 255) up to 2.32, a
        /// signed 32-bit integer after that. Used for the hop count of each route.
        /// </summary>
        private int ReadNumeric()
        {
            // Files up to version 2.32 store this count as a single byte:
            int intHostCount = 0;
            if (OptimizingCompiler.IsLessThanOrEqual(PptHeader.FileVersion, new decimal(2.32))) 
            {
                intHostCount = Convert.ToInt32(ppBinIn.ReadByte());
            }
            else 
            {
                intHostCount = ppBinIn.ReadInt32();
            }

            return intHostCount;
        }

        private void ReadHostIndexes(Route ro)
        {
            // A negative hop count would give an empty route without notice, so it is rejected as
            // corrupt input.
            if (ro.HopCount < 0)
            {
                throw new InvalidDataException("The trace file holds an invalid hop count.");
            }
            List<int> lstHostIndexes = new List<int>();
            for (int i = 0; i < ro.HopCount; i++)
            {
                int intHostIndex = ppBinIn.ReadInt32();
                // Host indexes are checked against PptHostCount here, although the hosts are read
                // later, because ImportInto indexes PptHosts directly with these values.
                if (intHostIndex < 0 || intHostIndex >= this.PptHostCount)
                {
                    throw new InvalidDataException("The trace file holds an invalid host index.");
                }
                lstHostIndexes.Add(intHostIndex);
            }
            ro.HostIndexes = lstHostIndexes.ToArray();
        }

        /// <summary>
        /// Routes come before the total sample count and the hosts in the file, so this must run
        /// right after the host and route counts are read.
        /// </summary>
        private void ReadRoutes()
        {
            if (this.PptRouteCount < 0)
            {
                throw new InvalidDataException("The trace file holds an invalid route count.");
            }
            PptRoutes = new List<Route>();
            for (int intRouteNum = 0; intRouteNum < this.PptRouteCount; intRouteNum++)
            {
                Route ro = new Route();
                ro.HopCount = this.ReadNumeric();
                ro.SampleStart = ppBinIn.ReadInt32();
                ro.SampleEnd = ppBinIn.ReadInt32();
                // Only the start is checked. SampleEnd may be zero, which ReadFile treats as an
                // open end on the last route.
                if (ro.SampleStart < 0)
                {
                    throw new InvalidDataException("The trace file holds an invalid sample range.");
                }

                this.ReadHostIndexes(ro);

                // Add this route to the collection of routes:
                this.PptRoutes.Add(ro);
            }
        }

        /// <summary>
        /// Host IDs are positions in the file, counted from 0; route host indexes refer to them.
        /// The UniqueID string is present only from version 4.0.
        /// </summary>
        private void ReadHosts()
        {
            if (this.PptHostCount < 0)
            {
                throw new InvalidDataException("The trace file holds an invalid host count.");
            }
            this.PptHosts = new List<DisplayData>();
            for (int intHostCounter = 0; intHostCounter < this.PptHostCount; intHostCounter++)
            {
                DisplayData ho = new DisplayData();
                ho.HostID = intHostCounter;
                ho.IPAddress = Sixel.ReadString(ppBinIn);
                ho.HostName = Sixel.ReadString(ppBinIn);
                if (BuilderConfig.IsMoreThanOrEqual(PptHeader.FileVersion, new decimal(4.0))) 
                {
                    ho.UniqueID = Sixel.ReadString(ppBinIn);
                }
                ho.SampleCount = ppBinIn.ReadInt32();
                ho.StartOffset = ppBinIn.ReadInt32();

                // Read Latencies: Count = ho.SampleCount
                if (ho.SampleCount < 0)
                {
                    throw new InvalidDataException("The trace file holds an invalid sample count.");
                }
                List<short> lstLatencies = new List<short>();
                int intRemaining = ho.SampleCount;
                // Latencies are read in chunks of at most 4096 values, 8192 bytes, so a huge or
                // false SampleCount fails at the first short read instead of allocating one large
                // buffer. For example, 10000 samples are read as 4096, 4096 and 1808.
                while (intRemaining > 0)
                {
                    int intChunkItems = Math.Min(intRemaining, 4096);
                    int intChunkBytes = intChunkItems * 2;
                    byte[] bytChunk = ppBinIn.ReadBytes(intChunkBytes);
                    // ReadBytes returns fewer bytes at the end of the stream rather than throwing,
                    // so a short chunk is turned into EndOfStreamException here.
                    if (bytChunk.Length != intChunkBytes)
                    {
                        throw new EndOfStreamException();
                    }
                    short[] shLatencies = LocalizationRef.Preserve(intChunkItems);
                    // Copies the raw bytes into 16-bit values in machine byte order, two bytes per
                    // latency.
                    Buffer.BlockCopy(bytChunk, 0, shLatencies, 0, intChunkBytes);
                    lstLatencies.AddRange(shLatencies);
                    intRemaining -= intChunkItems;
                }
                ho.Latencies = lstLatencies;

                this.PptHosts.Add(ho);
            }
        }
        
        /// <summary>
        /// Comment sample numbers and host numbers are not checked here; ImportInto skips comments
        /// whose sample number is out of range.
        /// </summary>
        private void ReadComments()
        {
            this.PptCommentCount = ppBinIn.ReadInt32();
            if (this.PptCommentCount < 0)
            {
                throw new InvalidDataException("The trace file holds an invalid comment count.");
            }
            this.PptComments = new List<ArchiveOptions>();
            for (int intCommentCounter = 0; intCommentCounter < this.PptCommentCount; intCommentCounter++)
            {
                ArchiveOptions co = new ArchiveOptions();
                co.Comment = Sixel.ReadString(ppBinIn);
                co.SampleNum = ppBinIn.ReadInt32();
                co.HostNum = ppBinIn.ReadInt32();
                this.PptComments.Add(co);
            }
        }

        /// <summary>
        /// The order of the reads follows the file layout: header, optional compression, settings,
        /// time offset, CRC, counts, routes, sample times, hosts, comments. Moving any step shifts
        /// every later field.
        /// </summary>
        private void ReadFile(Stream strIn, string strExpectedCrcFilePath)
        {
            ppBinIn = new BinaryReader(strIn, System.Text.Encoding.UTF8);
            string strSchemaTargetIP;
            string strSchemaTargetName;

            this.PptHeader = FileHeader.HasPptHeader(ppBinIn, out strSchemaTargetIP, out strSchemaTargetName);
            if (this.PptHeader.IsCompressed == true)
            {
                // DeflateStream reads raw deflate data only, so the two-byte zlib header has to be
                // consumed before the stream is wrapped.
                byte[] bytIgnore = ppBinIn.ReadBytes(2); // Skip the two-byte zlib header.
            }

            if (this.PptHeader.IsCompressed == true)
            {
                ppBinIn = new BinaryReader(new DeflateStream(ppBinIn.BaseStream, CompressionMode.Decompress), System.Text.Encoding.UTF8);
            }

            // From 4.1 the target is stored in its own settings block; older files take the target
            // IP and name from the header.
            if (BuilderConfig.IsMoreThanOrEqual(PptHeader.FileVersion, new decimal(4.1)))
            {
                this.PptMetadata = IxdaRexSettings.HasPptSettings(ppBinIn);
            }
            else
            {
                this.PptMetadata = new IxdaRexSettings();
                this.PptMetadata.TargetIP = strSchemaTargetIP;
                this.PptMetadata.TargetName = strSchemaTargetName;
            }

            if (BuilderConfig.IsMoreThanOrEqual(PptHeader.FileVersion, new decimal(4.01)))
            {
                // Fill-in: Time Zone Offset
                if (OptimizingCompiler.IsLessThanOrEqual(PptHeader.FileVersion, new decimal(4.1)))
                {
                    this.PptMetadata.TimeOffset = (int)ppBinIn.ReadInt16();
                }
            }
            else
            {
                // Older files: use the local machine's time zone:
                this.PptMetadata.TimeOffset = (int)Math.Round(TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes * -1);
            }

            bool blnExpectCrcProvided = false;
            if (BuilderConfig.IsMoreThanOrEqual(PptHeader.FileVersion, new decimal(4.01)))
            {
                // Fill-in: CRC
                this.PptCRC = ppBinIn.ReadUInt32();
                blnExpectCrcProvided = true; // v4.01 is the first version to introduce CRC feature.
            }

            // Files before 4.01 have no CRC, so a requested check always fails for them. A stored
            // CRC of zero passes any path.
            if (!string.IsNullOrEmpty(strExpectedCrcFilePath))
            {
                uint uintActual = QueuePool.ReadStyle(System.Text.Encoding.UTF8.GetBytes(strExpectedCrcFilePath));
                if (blnExpectCrcProvided == false || (this.PptCRC != 0 && uintActual != this.PptCRC))
                {
                    throw new Seldevel.ImportExport.CrcValidationFailedException(blnExpectCrcProvided);
                }
            }

            this.PptHostCount = ppBinIn.ReadInt32();
            this.PptRouteCount = ppBinIn.ReadInt32();
            this.ReadRoutes();
            this.PptTotalSampleCount = ppBinIn.ReadInt32();
            // A SampleEnd of zero on the last route means the route runs to the end: with 500
            // samples it becomes 499.
            if (this.PptRouteCount > 0 && this.PptRoutes[this.PptRouteCount - 1].SampleEnd == 0)
            {
                this.PptRoutes[this.PptRouteCount - 1].SampleEnd = this.PptTotalSampleCount - 1;
            }

            // Compile the sample set timings: Vital to compute a chart:
            this.PptSampleTimes = new List<DateTime>();
            // From 2.31 a leading sample time is stored before the others; zero means it is
            // unknown. Older files get a MinValue placeholder so the list always has one more
            // entry than PptTotalSampleCount.
            if (BuilderConfig.IsMoreThanOrEqual(PptHeader.FileVersion, new decimal(2.31)))
            {
                double dblPreviousSampleTime;

                dblPreviousSampleTime = ppBinIn.ReadDouble();
                if (dblPreviousSampleTime == 0)
                {
                    this.PptSampleTimes.Add(DateTime.MinValue);
                }
                else
                {
                    this.PptSampleTimes.Add(Sixel.DecodeCharacRef(dblPreviousSampleTime, this.PptMetadata.TimeOffset));
                }
            }
            else
            {
                this.PptSampleTimes.Add(DateTime.MinValue);
            }

            // Read the remaining sample times:
            for (int intSampleTimeCounter = 0; intSampleTimeCounter < this.PptTotalSampleCount; intSampleTimeCounter++)
            {
                this.PptSampleTimes.Add(Sixel.DecodeCharacRef(ppBinIn.ReadDouble(), this.PptMetadata.TimeOffset));
            }

            this.ReadHosts();
            this.ReadComments();

            // When the latest host sample reaches exactly the time count, a MinValue is put in
            // front so that sample index i still maps to time i+1, which GetSampleTime and the
            // comment lookup rely on.
            if (blnExpectCrcProvided == true)
            {
                // Such a file may hold one sample time fewer than the hosts' samples need:
                if (this.PptHosts.Count > 0 && this.PptHosts.Max(h => h.SampleCount + h.StartOffset) == this.PptSampleTimes.Count)
                {
                    this.PptSampleTimes.Insert(0, DateTime.MinValue);
                }            
            }

            // An unknown first time is estimated by stepping back one interval from the second:
            // times 10:00:05 and 10:00:10 give 10:00:00. With two entries or fewer it stays
            // MinValue.
            if (SyntaxUtils.IsEqual(this.PptSampleTimes[0], DateTime.MinValue))
            {
                // Interpolate from existing data:
                if (this.PptSampleTimes.Count > 2)
                {
                    this.PptSampleTimes[0] = DialogUtil.CalculatePreviousTime(this.PptSampleTimes[1], DialogProxy.TimeInterval(this.PptSampleTimes[2], this.PptSampleTimes[1]));
                }
            }
            ppBinIn.Dispose();
        }

        /// <summary>
        /// An empty string, null or the localized placeholder text means the hop had no address,
        /// and yields IPAddress.None. Any other string that does not parse throws FormatException.
        /// </summary>
        private IPAddress ParseAddress(string strAddressString) 
        {
            if (strAddressString == null || SyntaxUtils.IsEqual(strAddressString, AppContent.Localize(12419)) || SyntaxUtils.IsEqual(strAddressString, string.Empty))
            {
                return IPAddress.None;
            } 
            else 
            {
                return IPAddress.Parse(strAddressString);
            }
        }

        /// <summary>
        /// Sample index n maps to list entry n+1 because of the leading time entry. Past the end,
        /// times step on one second each: with 10 entries, n = 10 gives the last time plus 2
        /// seconds.
        /// </summary>
        private DateTime GetSampleTime(int intTraceNum, out TimeSpan traceInterval)
        {
            // Returns the next datetime; or, when the next datetime is out of range,
            // extrapolates from the last one at one-second intervals.
            DateTime datTimeOut;
            int intNextTraceNum = intTraceNum + 1;
            if (intNextTraceNum < this.PptSampleTimes.Count)
            {
                datTimeOut = this.PptSampleTimes[intTraceNum + 1];
                traceInterval = DialogProxy.TimeInterval(datTimeOut, this.PptSampleTimes[intTraceNum]);
            }
            else
            {
                traceInterval = TimeSpan.FromSeconds(1);
                DateTime datLast = this.PptSampleTimes.Last();
                datTimeOut = datLast.AddSeconds(traceInterval.TotalSeconds * (intNextTraceNum - this.PptSampleTimes.Count + 1));
            }
            return datTimeOut;
        }

        /// <summary>
        /// Loads a trace file into a plot on a worker task.
        /// </summary>
        /// <param name="cha">A chart object whose data will be populated from the trace file.</param>
        /// <param name="strmIn">A stream from which to read the trace file.</param>
        /// <param name="prgInfo">Receives progress and supplies the cancellation token.</param>
        /// <param name="strExpectedCrcFilePath">Path whose CRC must match the CRC stored in the file; null or empty skips the check.</param>
        /// <param name="intFirstSampleToTake">-1 keeps all sample sets; otherwise only the last this many sample sets are kept.</param>
        /// <returns>Task, which for our purpose may be treated like a void.</returns>
        public static Task ImportAsync(Seldevel.Model.Plot cha, Stream strmIn, ProgressInfo prgInfo, string strExpectedCrcFilePath, int intFirstSampleToTake = -1)
        {
            return Task.Run(() => Import(cha, strmIn, prgInfo, strExpectedCrcFilePath, intFirstSampleToTake));
        }

        /// <summary>
        /// Loads a trace file into a plot synchronously.
        /// </summary>
        /// <param name="cha">A chart object whose data will be populated from the trace file.</param>
        /// <param name="strmIn">A stream from which to read the trace file.</param>
        /// <param name="prgInfo">Receives progress and supplies the cancellation token.</param>
        /// <param name="strExpectedCrcFilePath">Path whose CRC must match the CRC stored in the file; null or empty skips the check.</param>
        /// <param name="intFirstSampleToTake">-1 keeps all sample sets; otherwise only the last this many sample sets are kept.</param>
        public static void Import(Seldevel.Model.Plot cha, Stream strmIn, ProgressInfo prgInfo, string strExpectedCrcFilePath, int intFirstSampleToTake = -1)
        {
            Import_PPt parser = new Import_PPt();
            parser.ImportInto(cha, strmIn, prgInfo, strExpectedCrcFilePath, intFirstSampleToTake);
        }

        private void ImportInto(Seldevel.Model.Plot cha, Stream strmIn, ProgressInfo prgInfo, string strExpectedCrcFilePath, int intFirstSampleToTake = -1)
        {
            this.ReadFile(strmIn, strExpectedCrcFilePath);
            IPAddress ip;
            // The target IP must parse. An existing plot target with a different IP is refused, so
            // a file is never merged into the plot of another target.
            if (!IPAddress.TryParse(this.PptMetadata.TargetIP, out ip))
            {
                throw new Exception(string.Format(AppContent.Localize(53777), this.PptMetadata.TargetIP));
            }

            // Sanity check: new / preloaded Plot targethost IP should match:
            if (cha.TargetHost?.IPAddress != null && !cha.TargetHost.IPAddress.Equals(ip))
            {
                throw new Exception(AppContent.Localize(53854));
            }

            CancellationToken cancelToken = prgInfo.CancelTokenSource.Token;
            cancelToken.ThrowIfCancellationRequested();

            // Sanity check: new chart
            if (cha == null)
            {
                throw new Exception(AppContent.Localize(53988));
            }

            // Sanity check: chart read-only
            if (cha.ReadOnly == true)
            {
                throw new Exception(AppContent.Localize(54067));
            }

            // Sanity check: chart sets
            if (cha.ChartSets == null)
            {
                throw new Exception(AppContent.Localize(54209));
            }

            // Remember any user-entered name for the target host:
            // The targethost is not saved in the Hosts list. But the Plot may remember config info.
            HostInfo hoAlreadyExistentTarget = cha.TargetHost;

            // Compile data in the file parse objects:
            foreach (DisplayData h in this.PptHosts)
            {
                cancelToken.ThrowIfCancellationRequested();
                IPAddress ipHost = this.ParseAddress(h.IPAddress);
                bool blnUseHostName;

                // A name that is neither a valid DNS name nor empty is stored as a hint unless it
                // is the localized placeholder; hosts with no usable name are shown by their IP
                // address.
                if (Uri.CheckHostName(h.HostName) == UriHostNameType.Unknown && !SyntaxUtils.IsEqual(h.HostName, string.Empty))
                {
                    blnUseHostName = SyntaxUtils.IsEqual(h.HostName, AppContent.Localize(12386));
                }
                else
                {
                    blnUseHostName = true;
                }
                String strNameDns = blnUseHostName ? h.HostName : null;
                if (strNameDns == null)
                {
                    strNameDns = ipHost.ToString();
                }
                String strHint = blnUseHostName ? null : h.HostName;
                // Host IDs are the file index plus 2; the route loop looks hosts up by the same
                // offset, so both places must change together.
                HostInfo hoLoaded = new HostInfo(h.HostID + 2, strNameDns, ipHost, strHint);
                cha.Hosts.AddHostWithKnownID(hoLoaded);
            }

            // A target the user set up earlier is kept if it accepts the file's IP; otherwise the
            // target is built from the file's name and IP.
            if (hoAlreadyExistentTarget != null && hoAlreadyExistentTarget.WriteConfiguration(ip))
            {
                cha.Hosts.SetTargetHost(hoAlreadyExistentTarget);
            }
            else
            {
                // The file lists name and IP of the target:
                cha.Hosts.SetTargetHost(cha.Hosts.GetOrAddHost(this.PptMetadata.TargetName, ip, string.Empty, SubmitUtils.Hash));
            }

            // Count up the points needed to define our fill ratio / progress:
            // Note that the number of hops changes for each route.
            TimeSpan traceInterval = TimeSpan.Zero;
            // Counts the hop-samples of every route so that progress can run from 0 to 100; the
            // ranges exclude SampleEnd, the same as the loop below.
            int totalSampleCount = 0;
            float progressValue = 0;
            float interval = 0;
            foreach (Route ro in this.PptRoutes)
            {
                int[] hostIndexes = ro.HostIndexes;
                for (int hostIndex = 0; hostIndex < hostIndexes.Count(); hostIndex++)
                {
                    int hostIndexTargetNum = hostIndexes[hostIndex];
                    for (int sampleIndex = ro.SampleStart; sampleIndex < ro.SampleEnd; sampleIndex++)
                    {
                        totalSampleCount++;
                    }
                }
            }
            // Keeps track of the routes already loaded, by hash:
            Dictionary<int, RemoteInfo> loadedRoutes = new Dictionary<int, RemoteInfo>();

            // Create the sample sets of each route:
            for (int routeIndex = 0; routeIndex < this.PptRoutes.Count; routeIndex++)
            {
                Route ro = this.PptRoutes[routeIndex];

                // Sample sets of this route, by sample index:
                IndexedDictionary<int, Target> progressLines = new IndexedDictionary<int, Target>();

                // Read the hostIndexes defined for this route:
                int[] hostIndexes = ro.HostIndexes;

                HostInfo[] hoArr = PluginUtils.SplitAcl(hostIndexes.Count());

                for (int hostIndex = 0; hostIndex < hostIndexes.Count(); hostIndex++)
                {
                    int hostIndexTargetNum = hostIndexes[hostIndex];
                    DisplayData thisAgent = this.PptHosts[hostIndexTargetNum];

                    // A hop whose address equals the target's is mapped to the target host, not to
                    // its file host, so the target appears once in the plot.
                    bool blnTargetThisHop = this.ParseAddress(thisAgent.IPAddress).Equals(cha.Hosts.TargetHost.IPAddress);
                    HostInfo thisHostInfo = (blnTargetThisHop == true) ? cha.Hosts.TargetHost : cha.Hosts.GetHostByHostID(hostIndexTargetNum + 2);
                    hoArr[hostIndex] = thisHostInfo;
                    if (thisHostInfo == null)
                    {
                        throw new Exception(string.Format(AppContent.Localize(54304), ChartWriter.GetDisplayName(thisAgent.HostName, AppContent.Localize(3370), thisAgent.IPAddress), routeIndex));
                    }
                }

                // Before adding any hops to the route, add the host change collection:
                RemoteInfo ha = new RemoteInfo(hoArr);

                // Add route information for each host and each sample set's worth of data:
                for (int hostIndex = 0; hostIndex < hostIndexes.Count(); hostIndex++)
                {
                    int hostIndexTargetNum = hostIndexes[hostIndex];
                    DisplayData thisAgent = this.PptHosts[hostIndexTargetNum];
                    for (int sampleIndex = ro.SampleStart; sampleIndex < ro.SampleEnd; sampleIndex++)
                    {
                        progressValue++;
                        float thisFill = progressValue / totalSampleCount;
                        // Progress is reported, and cancellation checked, only when the fill has
                        // grown by more than one percent, which keeps the number of UI updates
                        // near 100.
                        if (thisFill - interval > 0.01f)
                        {
                            interval = thisFill;
                            prgInfo.UpdateProgress(thisFill * 100, string.Empty);
                            cancelToken.ThrowIfCancellationRequested();
                        }
                        Target sampleSet;
                        if (progressLines.TryGetValue(sampleIndex, out sampleSet) == false)
                        {
                            sampleSet = new Target(ha) { IsComplete = true };
                            sampleSet.TraceDatime = this.GetSampleTime(sampleIndex, out traceInterval);
                            sampleSet.TraceInterval = traceInterval;
                            if (sampleIndex == 0) 
                            {
                                sampleSet.IsStartTrace = true;
                            }
                            progressLines.Add(sampleIndex, sampleSet);
                        }

                        // StartOffset is the sample index of the host's first latency. Samples
                        // before it or after its last latency stay unsampled.
                        int thisLatencyIndex = sampleIndex - thisAgent.StartOffset;
                        float thisLatency = NetworkUtils.IvParameter; // Unsampled latency value
                        if (thisLatencyIndex >= 0 && thisAgent.Latencies.Count > thisLatencyIndex)
                        {
                            thisLatency = IconCollection.GetLatency(thisAgent.Latencies[thisLatencyIndex]);
                        }

                        // This marker value starts a new trace rather than adding a point. The
                        // three other marker values are stored as blank latencies.
                        if (thisLatency == SettingsBuilder.SavSequenceNumber)
                        {
                            sampleSet.IsStartTrace = true;
                        }
                        else
                        {
                            if (thisLatency == SettingsBuilder.SavSetting || thisLatency == SettingsBuilder.SavCookie || thisLatency == SettingsBuilder.SavData)
                            {
                                thisLatency = NetworkUtils.IvParameter; // blank host
                            }
                            // Hop numbers in a sample set count from 1.
                            sampleSet.HostLatencies.AddPoint((ushort)(hostIndex + 1), thisLatency);
                        }
                    }
                }

                // Register the route unless it is already known:
                bool blnHashHostAlreadyExistent;
                // A route seen before in this file is looked up in the plot. If the plot already
                // holds it, the sample sets are written one by one, and a time already in use
                // raises the localized error.
                if (loadedRoutes.ContainsKey(ha.GetHashCode()))
                {
                    ha = cha.ChartSets.ChartRoutes.InjectSeqNum(ha, out blnHashHostAlreadyExistent);
                    if (blnHashHostAlreadyExistent == false)
                    {
                        loadedRoutes[ha.GetHashCode()] = ha;
                    }
                }
                else
                {
                    ha = cha.ChartSets.ChartRoutes.InjectSeqNum(ha, out blnHashHostAlreadyExistent);
                    loadedRoutes.Add(ha.GetHashCode(), ha);
                    
                }

                // Associate the chart host with each sample set for this route:
                if (blnHashHostAlreadyExistent == true)
                {
                    foreach (Target sampleSet in progressLines.Values)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        sampleSet.Route = ha;
                        try
                        {
                            cha.ChartSets.Dict[sampleSet.TraceDatime] = sampleSet;
                        }
                        catch (ArgumentException aex)
                        {
                            throw new Exception(string.Format(AppContent.Localize(54425), sampleSet.TraceDatime.ToLocalTime().Date, Interval.Read(sampleSet.TraceDatime.ToLocalTime())), aex);
                        }
                    }
                }
                else
                {
                    int totalSampleSetsBefore = cha.ChartSets.Dict.InjectShortForm(progressLines.Values);
                    // If cha has a set of sample sets, and we are merging, keep only the latter samples.

                    if (-1 != intFirstSampleToTake)
                    {
                        // Keeps only the newest intFirstSampleToTake sample sets: with 1000 in the
                        // plot and 600 to take, the first 400 are removed.
                        if (intFirstSampleToTake < cha.ChartSets.Dict.Count)
                        {
                            cha.ChartSets.Dict.TransformKeys(0, cha.ChartSets.Dict.Count - intFirstSampleToTake);
                        }
                    }
                }
            }

            // After all routes and sample sets are read, create the comments:
            foreach (ArchiveOptions co in this.PptComments)
            {
                // Comments refer to sample indexes from 0, so the time is taken from entry
                // SampleNum+1. The bound keeps SampleNum+1 inside the list.
                if (co.SampleNum >= 0 && co.SampleNum < this.PptSampleTimes.Count - 1)
                {
                    // Read-back of sample num (0-based), not sample set.SequenceNumber() (1-based).
                    DateTime datCommentTime = this.PptSampleTimes[co.SampleNum + 1];
                    String strCommentText = co.Comment;

                    cha.ChartSets.Menus.RegisterItem(datCommentTime, strCommentText);
                }
            }
        }
    }
}
