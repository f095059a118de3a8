/*
 * Reads a binary trace file into the instance's Ppt properties and then merges its hosts, routes,
 * timed sample sets and comments into an existing dataset. The file is read in this order: header,
 * optional deflate body, metadata, time offset, checksum, routes, sample times, hosts with
 * latencies, then comments. Counts and indexes are checked as soon as the values they depend on
 * are known. ReduceForm and FindAddin create a fresh instance for each import and call Import,
 * which calls ReadFile first, so all later steps see filled properties. The reader field is the
 * shared cursor, and every Read helper depends on being called in the file's layout order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Seldevel;
using Seldevel.Model;

namespace IxdaRex;

/// <summary>
///   Imports the data of a trace file into an existing dataset.
/// </summary>
public class ComponentQueue
{
    /// <summary>
    /// Instances are created only through FindAddin, so each import gets its own reader and Ppt
    /// state.
    /// </summary>
    private ComponentQueue() {}

    /// <summary>
    ///   This version's hidden strings (ConfigSet.PublishIcon, the same token), kept apart from the page class ConfigSet:
    ///   its WPF base can't be loaded in the service under Mono.
    /// </summary>
    private static class ConfigSet
    {
        /// <summary>
        /// Returns "c" followed by the id, formatted with the invariant culture so locale settings
        /// cannot change the digits; for example, 53198 gives "c53198".
        /// </summary>
        internal static string PublishIcon(int id) => "c" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    // ReSharper disable UnusedAutoPropertyAccessor.Local
    // ReSharper disable MemberCanBePrivate.Local
    private StreamEventArgs header;

    /// <summary>
    /// Replaced by a decompressing reader when the header says the body is compressed, and disposed
    /// at the end of ReadFile.
    /// </summary>
    private BinaryReader reader;

    /// <summary>
    /// Set once in ReadFile; its FileVersion decides which optional fields the rest of the file
    /// contains.
    /// </summary>
    public StreamEventArgs PptHeader
    {
        get => header;
        private set => header = value;
    }

    public ActionList PptMetadata { get; set; }
    public uint PptCRC { get; set; }
    public int PptHostCount { get; set; }
    public int PptRouteCount { get; set; }

    public List<PcitureOptions> PptRoutes { get; set; }

    public int PptTotalSampleCount { get; set; }
    /// <summary>
    /// Holds one more leading entry than there are samples, so sample k's time is at index k + 1.
    /// </summary>
    public List<DateTime> PptSampleTimes { get; set; }
    public List<ToolboxManager> PptHosts { get; set; }
    public int PptCommentCount { get; set; }
    public List<IconSet> PptComments { get; set; }
    // ReSharper restore MemberCanBePrivate.Local
    // ReSharper restore UnusedAutoPropertyAccessor.Local

    /// <summary>
    ///   Reads the hop count.
    /// </summary>
    /// <returns>The hop count.</returns>
    private int ReadHopCount()
    {
        var hopCount = 0;

        // Files before version 2.32 store the hop count in one byte (0 to 255), and later files
        // store it as an Int32, which is the only form that can come out negative.
        if (PptHeader.FileVersion < 2.32m)
            hopCount = Convert.ToInt32(reader.ReadByte());
        else
            hopCount = reader.ReadInt32();

        if (hopCount < 0)
            throw new InvalidDataException();

        return hopCount;
    }


    /// <summary>
    ///   Unpacks the hop-info for a route.
    /// </summary>
    /// <param name="currentRoute">Route being unpacked.</param>
    private void ReadHostIndexes(PcitureOptions currentRoute)
    {
        var indexes = new List<int>();
        // HopCount was already checked to be non-negative by ReadHopCount, so the loop runs zero
        // or more times.
        for (var i = 0; i < currentRoute.HopCount; i++) indexes.Add(reader.ReadInt32());

        // The index array is filled in read order; checking the indexes against the host list
        // waits until ReadFile has read the hosts.
        currentRoute.HostIndexes = AssemblyConverter.ReduceMethod(indexes.Count);
        for (var i = 0; i < indexes.Count; i++) currentRoute.HostIndexes[i] = indexes[i];
    }


    /// <summary>
    ///   Unpacking the routes, recreating paths.
    /// </summary>
    private void ReadRoutes()
    {
        // PptRouteCount is read by ReadFile just before this call.
        if (PptRouteCount < 0)
            throw new InvalidDataException();

        PptRoutes = new List<PcitureOptions>();

        for (var i = 0; i < PptRouteCount; i++)
        {
            var routeToBeUnpacked = new PcitureOptions();
            // Each route's fields are read in file order: hop count, first sample, end sample,
            // then one host index per hop.
            routeToBeUnpacked.HopCount = ReadHopCount();

            // These values are not range-checked here; ReadFile checks them once the total sample
            // count is known, and may first patch the last route's end.
            routeToBeUnpacked.SampleStart = reader.ReadInt32();
            routeToBeUnpacked.SampleEnd = reader.ReadInt32();
            ReadHostIndexes(routeToBeUnpacked);

            PptRoutes.Add(routeToBeUnpacked);
        }
    }


    /// <summary>
    ///   Unpacks all host data.
    /// </summary>
    private void ReadHosts()
    {
        if (PptHostCount < 0)
            throw new InvalidDataException();

        PptHosts = new List<ToolboxManager>();

        for (var i = 0; i < PptHostCount; i++)
        {
            var currentHost = new ToolboxManager();
            // The host's position in the file is the value that route host indexes refer to;
            // Import registers it under HostID + 2.
            currentHost.HostID = i;
            currentHost.IPAddress = ToolboxScope.UpdateMemory(reader);
            currentHost.HostName = ToolboxScope.UpdateMemory(reader);

            // Only version 4.00 and later files carry this third string, so older files leave
            // UniqueID unset.
            if (PptHeader.FileVersion >= 4.00m)
                // unique key in trace events.
                currentHost.UniqueID = ToolboxScope.UpdateMemory(reader);

            currentHost.SampleCount = reader.ReadInt32();
            currentHost.StartOffset = reader.ReadInt32();

            // Checked before the loop so a negative count cannot be used as a sample count or
            // offset.
            if (currentHost.SampleCount < 0 || currentHost.StartOffset < 0)
                throw new InvalidDataException();

            var latencies = new List<short>();
            // Latencies[j] belongs to sample StartOffset + j, which is why Import indexes them
            // with k - StartOffset.
            for (var j = 0; j < currentHost.SampleCount; j++) latencies.Add(reader.ReadInt16());
            currentHost.Latencies = latencies;

            PptHosts.Add(currentHost);
        }
    }


    /// <summary>
    ///   Unpacks all the comments.
    /// </summary>
    private void ReadComments()
    {
        // Unlike the host and route counts, the comment count is read inside its own reader
        // method.
        PptCommentCount = reader.ReadInt32();
        if (PptCommentCount < 0)
            throw new InvalidDataException();

        PptComments = new List<IconSet>();
        for (var i = 0; i < PptCommentCount; i++)
        {
            var comment = new IconSet();
            comment.Comment = ToolboxScope.UpdateMemory(reader);
            comment.SampleNum = reader.ReadInt32();
            comment.HostNum = reader.ReadInt32();

            PptComments.Add(comment);
        }
    }


    /// <summary>
    ///   Opens a reader on the file stream, and then begins unpacking the data.
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <param name="crcSource">Text whose checksum must match the file's stored checksum; not checked when empty.</param>
    private void ReadFile(Stream stream, string crcSource)
    {
        // Strings in the file are read as UTF-8.
        reader = new BinaryReader(stream, System.Text.Encoding.UTF8);

        // The import host and target returned here are only used for files older than 4.10, where
        // no metadata block exists.
        PptHeader = StreamEventArgs.ReduceMethod(reader, out var importHost, out var importTarget);
        if (PptHeader.IsCompressed)
        {
            // Reading these two bytes moves the stream past them, so that the deflate stream below
            // starts at the compressed data.
            var uncompressedDataLength = reader.ReadBytes(2);
        }

        // From here on, every read goes through decompression over the same underlying stream.
        if (PptHeader.IsCompressed)
            reader = new BinaryReader(
                new DeflateStream(reader.BaseStream, CompressionMode.Decompress), System.Text.Encoding.UTF8);

        if (PptHeader.FileVersion >= 4.10m)
        {
            PptMetadata = ActionList.ReduceMethod(reader);
        }
        else
        {
            PptMetadata = new ActionList();
            PptMetadata.TargetIP = importHost;
            PptMetadata.TargetName = importTarget;
        }

        var hasSafetyCode = false;
        // Files from 4.01 up to 4.10 store the time offset as an Int16. Older files use the local
        // machine's UTC offset in minutes, negated, so UTC+2 gives -120. Files from 4.10 on keep
        // whatever the metadata reader set.
        if (PptHeader.FileVersion >= 4.01m)
        {
            if (PptHeader.FileVersion < 4.10m)
                PptMetadata.TimeOffset = reader.ReadInt16();
        }
        else
        {
            if (PptHeader.FileVersion < 4.01m)
                PptMetadata.TimeOffset =
                    (int) Math.Round(TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes * -1);
        }

        // Only 4.01 and later files have a stored checksum.
        if (PptHeader.FileVersion >= 4.01m)
        {
            PptCRC = reader.ReadUInt32();

            hasSafetyCode = true;
        }

        if (!string.IsNullOrEmpty(crcSource))
        {
            var calculatedCrc = EmulatorEditor.UncheckGroup(
                System.Text.Encoding.UTF8.GetBytes(crcSource));

            // Because && binds tighter than ||, this throws when the file has no checksum at all,
            // or when the stored checksum is nonzero and differs. A stored value of 0 is accepted
            // for any source text.
            if (!hasSafetyCode || PptCRC != 0 && calculatedCrc != PptCRC)
                throw new CrcValidationFailedException(hasSafetyCode);
        }

        // The host count is read here, but the hosts themselves come after the routes and sample
        // times.
        PptHostCount = reader.ReadInt32();

        PptRouteCount = reader.ReadInt32();

        ReadRoutes();

        PptTotalSampleCount = reader.ReadInt32();
        if (PptTotalSampleCount < 0)
            throw new InvalidDataException();

        // An end of 0 on the last route means "to the end": with 100 samples it becomes 99.
        if (PptRouteCount > 0 && PptRoutes[PptRouteCount - 1].SampleEnd == 0)
            PptRoutes[PptRouteCount - 1].SampleEnd = PptTotalSampleCount - 1;

        // An end equal to the total count is allowed; the sample loops in Import stop before
        // SampleEnd.
        foreach (var route in PptRoutes)
            if (route.SampleStart < 0 || route.SampleEnd > PptTotalSampleCount)
                throw new InvalidDataException();

        PptSampleTimes = new List<DateTime>();

        // From 2.31 on, the file stores a leading time; a value of 0 there, or its absence in
        // older files, leaves DateTime.MinValue as a marker to fill in below.
        if (PptHeader.FileVersion >= 2.31m)
        {
            var firstSampleTime = reader.ReadDouble();
            if (firstSampleTime == 0) PptSampleTimes.Add(DateTime.MinValue);
            else
                PptSampleTimes.Add(ToolboxScope.ReduceMethod(firstSampleTime, PptMetadata.TimeOffset));
        }
        else
        {
            PptSampleTimes.Add(DateTime.MinValue);
        }

        // Sample i's time is added at index i + 1, after the leading entry.
        for (var i = 0; i < PptTotalSampleCount; i++)
        {
            var sampleTime = reader.ReadDouble();

            PptSampleTimes.Add(ToolboxScope.ReduceMethod(sampleTime, PptMetadata.TimeOffset));
        }

        ReadHosts();

        // Host indexes can only be checked after ReadHosts, because the host count bounds them.
        foreach (var route in PptRoutes)
            for (var i = 0; i < route.HostIndexes.Length; i++)
                if (route.HostIndexes[i] < 0 || route.HostIndexes[i] >= PptHosts.Count)
                    throw new InvalidDataException();

        ReadComments();

        // For checksummed files, when the furthest host sample (StartOffset + SampleCount) equals
        // the list length, a leading MinValue is inserted. For example, a maximum of 101 with 101
        // entries makes the list 102 long.
        if (hasSafetyCode)
            if (PptHosts.Count > 0 && PptHosts.Max(host => host.SampleCount + host.StartOffset) ==
                PptSampleTimes.Count)
                PptSampleTimes.Insert(0, DateTime.MinValue);

        // A MinValue first entry is extrapolated back by one interval: with 10:00:05 and 10:00:10
        // after it, it becomes 10:00:00.
        if (PptSampleTimes[0].Equals(DateTime.MinValue))
            if (PptSampleTimes.Count > 2)
                PptSampleTimes[0] = PptSampleTimes[1].Subtract(PptSampleTimes[2].Subtract(
                    PptSampleTimes[1]));

        // Disposing the BinaryReader also disposes the stream it wraps, so the caller's stream is
        // closed after reading.
        reader.Dispose();
    }

    /// <summary>
    ///   Simple helper function for turning an IP that we know may not be a valid IP into a valid IP -- or
    ///   NULL.
    /// </summary>
    /// <param name="ipAddress">The IP address to act on.</param>
    /// <returns>An IPAddress.None if NULL, otherwise just what was passed in.</returns>
    private IPAddress ParseIPAddress(string ipAddress)
    {
        // A null address, or one matching either compared value, gives IPAddress.None. Any other
        // text goes to IPAddress.Parse, which throws FormatException if the text is not an
        // address.
        if (ipAddress == null || AspectTable.ReduceMethod(ipAddress, ConfigSet.PublishIcon(12014)) || AspectTable.ReduceMethod(ipAddress, ""))
            return IPAddress.None;

        return IPAddress.Parse(ipAddress);
    }


    /// <summary>
    ///   Utility method for figuring out the time of any given sample taken.
    /// </summary>
    /// <param name="sampleNum">The sample number we're looking for the time on.</param>
    /// <param name="sampleInterval">Interval between samples.</param>
    /// <returns>The DateTime for that sample.</returns>
    private DateTime GetSampleTime(int sampleNum, out TimeSpan sampleInterval)
    {
        DateTime sampleTime;

        // Because of the leading entry, sample k's time is at index k + 1, and its interval is
        // measured from the entry at index k. For example, entries 10:00:10 at index 2 and
        // 10:00:15 at index 3 give k = 2 the time 10:00:15 with a 5 s interval.
        var nextSample = sampleNum + 1;
        // display the time of the last sample as is -- can't extrapolate next
        if (nextSample < PptSampleTimes.Count)
        {
            sampleTime = PptSampleTimes[sampleNum + 1];
            sampleInterval = sampleTime.Subtract(PptSampleTimes[sampleNum]);
        }
        else
        {
            // Past the end of the list, a 1 s interval is assumed and the time is extrapolated.
            // With 101 entries and k = 100, the factor is 101 - 101 + 1 = 1, so the result is one
            // second after the last time.
            sampleInterval = TimeSpan.FromSeconds(1);

            // extrapolate a new time from the last sample time
            // and the sample interval:

            var lastSampleTime = PptSampleTimes.Last();
            sampleTime = lastSampleTime.AddSeconds(
                sampleInterval.TotalSeconds * (nextSample - PptSampleTimes.Count + 1));
        }

        return sampleTime;
    }


    /// <summary>
    ///   Create a dataset from a trace file.
    /// </summary>
    /// <param name="dataset">Dataset to create samples in.</param>
    /// <param name="stream">The file stream containing the trace data.</param>
    /// <param name="progress">The object to use for progress reporting and cancellation.</param>
    /// <param name="crcSource">Text whose checksum must match the file's stored checksum; not checked when empty.</param>
    /// <param name="maxSampleCount">The maximum number of sample sets to keep, or -1 for no limit.</param>
    public static Task ReduceForm(
        SolutionInfo dataset,
        Stream stream,
        ProgressInfo progress,
        string crcSource,
        int maxSampleCount = -1)
    {
        // Runs the whole import on a thread-pool task; exceptions and cancellation surface through
        // the returned Task.
        return Task.Run(
            () => FindAddin(dataset, stream, progress, crcSource, maxSampleCount));
    }

    public static void FindAddin(SolutionInfo dataset, Stream stream, ProgressInfo progress, string crcSource, int maxSampleCount = -1)
    {
        // A new instance per call keeps the reader and Ppt properties from being shared between
        // imports.
        new ComponentQueue().Import(dataset, stream, progress, crcSource, maxSampleCount);
    }

    // Subroutine -- keep things in method scope
    private void Import(
        SolutionInfo dataset,
        Stream stream,
        ProgressInfo progress,
        string crcSource,
        int maxSampleCount = -1)
    {
        // Every following step reads the properties that ReadFile fills, so it must run first.
        ReadFile(stream, crcSource);

        // The target address from the metadata must parse, otherwise the import stops before
        // touching the dataset.
        if (!IPAddress.TryParse(PptMetadata.TargetIP, out var ipAddress))
            throw new Exception(string.Format(ConfigSet.PublishIcon(52987), PptMetadata.TargetIP));

        // When the dataset already has a target host with an address, the file must be for that
        // same address.
        if (dataset.DisposeBitmap?.IPAddress != null)
            if (!dataset.DisposeBitmap.IPAddress.Equals(ipAddress))
                throw new Exception(ConfigSet.PublishIcon(53064));

        // Cancellation is checked here, for each host, at each progress step, and for each sample
        // set added to an existing route.
        var ct = progress.CancelTokenSource.Token;
        ct.ThrowIfCancellationRequested();

        if (dataset == null) throw new Exception(ConfigSet.PublishIcon(53198));

        if (dataset.ChangeBookmark) throw new Exception(ConfigSet.PublishIcon(53277));

        if (dataset.Entities == null) throw new Exception(ConfigSet.PublishIcon(53419));

        // register hosts with the dataset
        var datasetTargetHost = dataset.DisposeBitmap;
        foreach (var ppHost in PptHosts)
        {
            ct.ThrowIfCancellationRequested();

            var ipAdd = ParseIPAddress(ppHost.IPAddress);
            // The file's host name is kept when Uri.CheckHostName recognises it or it matches
            // either compared value. Otherwise the IP text becomes the name and the original text
            // is passed as the manual name.
            var hostNameAtLeastPartiallyValid =
                Uri.CheckHostName(ppHost.HostName) != UriHostNameType.Unknown ||
                AspectTable.ReduceMethod(ppHost.HostName, "") ||
                AspectTable.ReduceMethod(ppHost.HostName, ConfigSet.PublishIcon(11981));

            string hostName = null;
            if (hostNameAtLeastPartiallyValid) hostName = ppHost.HostName;
            if (hostName == null) hostName = ipAdd.ToString();
            var manualHostName = hostNameAtLeastPartiallyValid ? null : ppHost.HostName;
            // The ID is HostID + 2, which matches the GetHostByHostID(hostIndex + 2) lookup used
            // when routes are built.
            var address = new AssistantDictionary(ppHost.HostID + 2, hostName, ipAdd, manualHostName);

            dataset.Hosts.AddHostWithKnownID(address);
        }

        // The existing target host is reused when UpdateMemory accepts the file's address;
        // otherwise one is found or added by name and address.
        if (datasetTargetHost == null ||
            !datasetTargetHost.UpdateMemory(ipAddress))
            dataset.Hosts.SetTargetHost(dataset.Hosts.GetOrAddHost(PptMetadata.TargetName,
                ipAddress, string.Empty));
        else
            dataset.Hosts.SetTargetHost(datasetTargetHost);
        TimeSpan sampleInterval;

        var currentSample = 0f;
        var totalSamples = 0f;
        var currentProgress = 0f;
        // totalSamples sums SampleEnd - SampleStart for each hop, counting nothing when the span
        // is not positive. For example, 3 hops over samples 0 to 50 give 150.
        foreach (var route in PptRoutes)
        {
            var hopIndex = 0;
            var hostIndexes = route.HostIndexes;
            var hopCount = hostIndexes.Length;
            for (; hopIndex < hopCount; hopIndex++)
            {
                var sampleIndex = route.SampleStart;
                var sampleEnd = route.SampleEnd;
                for (; sampleIndex < sampleEnd; sampleIndex++) totalSamples++;
            }
        }

        // Maps route hash codes to route objects across all routes of this import.
        var routeHashes = new Dictionary<int, PartitionEventArgs>();

        for (var j = 0; j < PptRoutes.Count; j++)
        {
            var ppRoute = PptRoutes[j];
            // Holds this route's sample sets keyed by sample number; the first hop to reach sample
            // k creates the set, and later hops add to it.
            var routeSampleSet = new AssistantQueue<int, MenuList>();

            var route = new AssistantDictionary[ppRoute.HostIndexes.Length];
            var currentKnownHost = dataset.Hosts.TargetHost;

            {
                int hostIndex;
                for (var i = 0; i < ppRoute.HostIndexes.Length; i++)
                {
                    hostIndex = ppRoute.HostIndexes[i];

                    var ppHost = PptHosts[hostIndex];

                    // A hop whose address equals the target's address maps to the target host; any
                    // other hop is looked up under its registered ID.
                    currentKnownHost = ParseIPAddress(ppHost.IPAddress).Equals(
                        dataset.Hosts.TargetHost.IPAddress)
                        ? dataset.Hosts.TargetHost
                        : dataset.Hosts.GetHostByHostID(hostIndex + 2);

                    route[i] = currentKnownHost;

                    // A hop that resolves to no host stops the import, and the message includes
                    // the route's position j.
                    if (currentKnownHost == null)
                        throw new Exception(string.Format(
                            ConfigSet.PublishIcon(53514),
                            ConnectionConverter.ReduceMethod(ppHost.HostName, ConfigSet.PublishIcon(3309), ppHost.IPAddress),
                            j));
                }

                // The route's identity is built from the resolved host array, so routes through
                // the same hosts can be matched.
                var currentRouteHash = new PartitionEventArgs(route);

                for (var i = 0; i < ppRoute.HostIndexes.Length; i++)
                {
                    hostIndex = ppRoute.HostIndexes[i];

                    var ppHost = PptHosts[hostIndex];

                    for (var k = ppRoute.SampleStart; k < ppRoute.SampleEnd; k++)
                    {
                        currentSample++;
                        var newProgress = currentSample / totalSamples;
                        // Progress is reported, and cancellation checked, only after progress
                        // grows by more than 1 percentage point.
                        if (newProgress - currentProgress > 0.01f)
                        {
                            currentProgress = newProgress;

                            progress.UpdateProgress(newProgress * 100f,
                                null);
                            ct.ThrowIfCancellationRequested();
                        }

                        if (!routeSampleSet.TryGetValue(k, out var currentSampleSet))
                        {
                            currentSampleSet = new MenuList(currentRouteHash) {IsComplete = true};
                            currentSampleSet.TraceDatime =
                                GetSampleTime(k, out sampleInterval);
                            currentSampleSet.TraceInterval = sampleInterval;
                            // Sample 0 always starts a trace; a lost sample below also sets this
                            // flag.
                            if (k == 0) currentSampleSet.IsStartTrace = true;
                            routeSampleSet.Add(k, currentSampleSet);
                        }

                        // The latency index is relative to the host's start offset: with
                        // StartOffset 10, k = 12 reads Latencies[2]. Out-of-range indexes keep
                        // NetworkSet.userData.
                        var latencyIndex = k - ppHost.StartOffset;
                        var latency = NetworkSet.userData;
                        if (latencyIndex >= 0 && ppHost.Latencies.Count > latencyIndex)
                            latency = ToolboxScope.ClearTemplate(ppHost.Latencies[latencyIndex]);

                        // NetworkSet.versionLength marks a lost sample; it adds no point but marks
                        // the set as a trace start.
                        if (latency == NetworkSet.versionLength)
                        {
                            // lost sample
                            currentSampleSet.IsStartTrace = true;
                        }
                        else
                        {
                            // These three values are collapsed to NetworkSet.userData before
                            // storing.
                            if (latency == NetworkSet.pathHandle || latency == NetworkSet.nodeMap ||
                                latency == NetworkSet.userData) latency = NetworkSet.userData;

                            // Hop numbers are stored 1-based, so the first hop is point 1.
                            currentSampleSet.HostLatencies.AddPoint((ushort) (i + 1), latency);
                        }
                    }
                }

                PartitionEventArgs hashToUse;
                var routeExists = false;
                // Both branches let LoadBitmap return the route instance to use and report whether
                // the dataset already has it. A known hash is overwritten only for a route that is
                // not yet in the dataset, and an unknown hash is always added.
                if (routeHashes.ContainsKey(currentRouteHash.GetHashCode()))
                {
                    currentRouteHash = dataset.Entities.Routes.LoadBitmap(currentRouteHash, out routeExists);

                    if (!routeExists)
                        routeHashes[currentRouteHash.GetHashCode()] = currentRouteHash;
                    hashToUse = currentRouteHash;
                }
                else
                {
                    currentRouteHash = dataset.Entities.Routes.LoadBitmap(currentRouteHash, out routeExists);
                    routeHashes.Add(currentRouteHash.GetHashCode(), currentRouteHash);
                    hashToUse = currentRouteHash;
                }

                // For an existing route, sets are added one by one with the route reference set,
                // and an ArgumentException from Add is rethrown with the set's local date and
                // time.
                if (routeExists)
                {
                    foreach (var addSet in routeSampleSet.QuoteLine)
                    {
                        ct.ThrowIfCancellationRequested();

                        addSet.ReduceMethod = hashToUse;

                        try
                        {
                            dataset.Entities.SampleSets.Add(addSet.TraceDatime, addSet);
                        }
                        catch (ArgumentException ex)
                        {
                            throw new Exception(
                                string.Format(ConfigSet.PublishIcon(53635), addSet.TraceDatime.ToLocalTime().Date,
                                    addSet.TraceDatime.ToLocalTime().TimeOfDay), ex);
                        }
                    }
                }
                else
                {
                    // A new route's sets are added in bulk, then the oldest are trimmed: a max of
                    // 1000 with 1200 sets removes 200 starting at index 0.
                    dataset.Entities.SampleSets.QuoteMenu(routeSampleSet.QuoteLine);
                    if (maxSampleCount != -1)
                        if (maxSampleCount < dataset.Entities.SampleSets.Count)
                            dataset.Entities.SampleSets.Remove(0,
                                dataset.Entities.SampleSets.Count - maxSampleCount);
                }
            }
        }

        // A comment is kept only if its sample number is between 0 and Count - 2, and its time is
        // taken from index SampleNum + 1, following the same one-entry offset.
        foreach (var ppComment in PptComments)
            if (ppComment.SampleNum >= 0 && ppComment.SampleNum < PptSampleTimes.Count - 1)
            {
                var commentDateTime = PptSampleTimes[ppComment.SampleNum + 1];
                var commentText = ppComment.Comment;
                dataset.Entities.Comments.TestDirectory(commentDateTime, commentText);
            }
    }
}
