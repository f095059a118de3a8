/*
 * Builds a compressed binary sample file from a set of traces and supplies the helpers it needs.
 * FileProvider.Save locks the entity collection and runs the private constructor on a worker task.
 * The constructor first fills the header, info block, sets, clusters, time list and comments from
 * the traces, then writes them in a fixed order. Everything after the Header block passes through
 * a deflate stream. MapManager provides the date conversions, length-prefixed strings and the
 * float-to-short latency encoding, while DiskInfo separately turns a host, port, group and license
 * mode into key=value text or a Base64 anchor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.IO.Compression;
using Seldevel.Model;
using Seldevel.Licensing;

namespace IxdaRex
{
	/// <summary>
	/// Holds a connection target plus optional group results; a non-empty CollapseResults is what
	/// makes IsGroup true.
	/// </summary>
	public class DiskInfo : IEquatable<DiskInfo>
	{
		const int CurrentVersion = 1;

		public DiskInfo()
		{
		}

		/// <summary>
		/// Splits on colons and drops empty parts, so "srv:8080" sets Host to "srv" and Port to
		/// "8080". With fewer than two parts both fields keep their previous values, and any parts
		/// past the second are ignored.
		/// </summary>
		public void ResolvePath(string path)
		{
			string[] delims = { ":" };
			string[] values = path.Split(delims, StringSplitOptions.RemoveEmptyEntries);

			if (values.Count() >= 2) {
				Port = values[1];
				Host = values[0];
			}
		}

		public string GetTarget()
		{
			return $"{Host}:{Port}";
		}

		public bool IsGroup { get { return !string.IsNullOrEmpty(CollapseResults); } }

		/// <summary>
		/// Relies on the layout InitGroup builds, "&lt;NodeID&gt;node\r\n&lt;/NodeID&gt;results".
		/// For node "A" and results "B" this returns "A" once the CRLF is removed.
		/// </summary>
		public string GetHost()
		{
			// The start skips the opening tag, and the length runs up to the closing tag.
			int start = CollapseResults.IndexOf("<NodeID>") + "<NodeID>".Length;
			int end = CollapseResults.IndexOf("</NodeID>");
			return CollapseResults.Substring(start, end - start).Replace("\r\n", "");
		}

		/// <summary>
		/// Returns everything after the closing tag with CRLFs removed, which is "B" in the same
		/// example.
		/// </summary>
		public string GetResults()
		{
			int start = CollapseResults.IndexOf("</NodeID>") + "</NodeID>".Length;
			return CollapseResults.Substring(start).Replace("\r\n", "");
		}

		/// <summary>
		/// Both parts must be non-empty to form a group; otherwise CollapseResults is cleared,
		/// which turns IsGroup off.
		/// </summary>
		public void InitGroup(string node, string results)
		{
			if (!string.IsNullOrEmpty(node) && !string.IsNullOrEmpty(results)) {
				CollapseResults = string.Format(
					"<NodeID>{0}\r\n" +
					"</NodeID>{1}", node, results);
			}
			else {
				CollapseResults = null;
			}
		}

		/// <summary>
		/// Reverses EncodeAnchor by decoding Base64 to UTF-8 text, then reading keys from the
		/// dictionary PaneEditor.ClearTextFile returns. Group is applied first. If the anchor
		/// carries a Port that differs from this instance's, with null counted as empty, the method
		/// returns before Mode is read, so License stays unchanged.
		/// </summary>
		public void DecodeAnchor(string path)
		{
			if (string.IsNullOrEmpty(path)) {
				return;
			}

			byte[] data = Convert.FromBase64String(path);
			Dictionary<string, string> vals = PaneEditor.ClearTextFile(Encoding.UTF8.GetString(data));

			vals.TryGetValue("Group", out Group);
			if (vals.TryGetValue("Port", out string port)) {
				if (!string.Equals(Port ?? "", port ?? "")) {
					// Port numbers don't match
					return;
				}
			}

			if (vals.TryGetValue("Mode", out string mode)) {
				// When the Mode text doesn't parse, Enum.TryParse sets License to the enum's
				// default value.
				Enum.TryParse(mode, out License);
			}
		}

		/// <summary>
		/// Writes Version as the literal 1, then Group, Mode and Port as key=value lines, and
		/// Base64-encodes the UTF-8 bytes so the anchor is a single token.
		/// </summary>
		public string EncodeAnchor()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine($"Version={1}");
			sb.AppendLine($"Group={Group}");
			sb.AppendLine($"Mode={License.ToString()}");
			sb.AppendLine($"Port={Port}");

			return Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString()));
		}

		public bool HasPort { get { return !string.IsNullOrEmpty(Port); } }

		public DiskInfo Clone()
		{
			return new DiskInfo() {
				CollapseResults = this.CollapseResults,
				Port = this.Port,
				Host = this.Host,
				Group = this.Group
			};
		}

		/// <summary>
		/// Callers must pass a non-null instance, since other's fields are read directly; all five
		/// fields must match.
		/// </summary>
		public bool Equals(DiskInfo other)
		{
			if (other.CollapseResults == this.CollapseResults) {
				if (other.Port == this.Port && other.License == this.License) {
					if (other.Host == this.Host) {
						if (other.Group == this.Group) {
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// CRLFs inside CollapseResults are written as a backslash followed by n, so each key stays
		/// on one line. The Results line is left out when CollapseResults is null, and Deserialize
		/// then leaves that field null.
		/// </summary>
		public string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"Version={1}");
			if (CollapseResults != null) {
				sb.AppendLine($"Results={CollapseResults.Replace("\r\n", "\\n")}");
			}
			sb.AppendLine($"Port={Port}");
			sb.AppendLine($"Host={Host}");
			sb.AppendLine($"Group={Group}");
			sb.AppendLine($"Mode={License.ToString()}");
			return sb.ToString();
		}

		/// <summary>
		/// Parses text in the form Serialize produces. Keys missing from the dictionary leave their
		/// fields null, and a Mode that fails to parse leaves License at its default.
		/// </summary>
		public static DiskInfo Deserialize(string path)
		{
			Dictionary<string, string> vals = PaneEditor.ClearTextFile(path);

			var ret = new DiskInfo();
			if (vals.TryGetValue("Results", out ret.CollapseResults)) {
				// Turns the escaped sequences back into CRLF, restoring the layout that GetHost
				// and GetResults expect.
				ret.CollapseResults = ret.CollapseResults.Replace("\\n", "\r\n");
			}

			vals.TryGetValue("Port", out ret.Port);
			vals.TryGetValue("Host", out ret.Host);
			vals.TryGetValue("Group", out ret.Group);

			string mode = string.Empty;
			if (vals.TryGetValue("Mode", out mode)) {
				Enum.TryParse<LicenseStatusMode>(mode, out ret.License);
			}

			return ret;
		}

		public string CollapseResults;
		public string Port;
		public string Host;
		public string Group;
		public LicenseStatusMode License;
	}

	/// <summary>
	/// Collects all file content in memory from the traces, then streams it out; each instance
	/// serves a single save.
	/// </summary>
	public class FileProvider
	{
		/// <summary>
		/// The three Init calls must run first, because the write section reads only the fields
		/// they fill. The group hash is 0 when no group is given. fs stays open afterwards, because
		/// both writers and the deflate stream are created with leaveOpen.
		/// </summary>
		FileProvider(ActionConverter entities, Stream fs, string group, Emulator platform, string os, string build, int maxTargetThreshold, AssemblyOptions settings = null)
		{
			uint oformatHash;

			if (!string.IsNullOrEmpty(group)) {
				oformatHash = GroupAttribute.CopyPciture(Encoding.UTF8.GetBytes(group));
			}
			else {
				oformatHash = 0;
			}

			this.GroupHash = oformatHash;

			InitAppHeaders(entities.Entities);
			InitInfo(entities.Entities, entities.Hosts, platform, os, build);
			InitResults(entities, maxTargetThreshold, settings);

			BinaryWriter bw = new BinaryWriter(fs, Encoding.UTF8, true);
			this.fileHeader.Write(bw);

			DeflateStream stream = null;
			// The Header block stays uncompressed. After it, the two zlib header bytes 0x78 0x9C
			// are written raw, and all remaining content goes through a DeflateStream. The first
			// writer is flushed and disposed so its bytes reach fs before any deflate output
			// begins.
			if (this.fileHeader.IsCompressed) {
				bw.Write(new byte[] { 0x78, 0x9C });
				bw.Flush();
				bw.Dispose();

				stream = new DeflateStream(fs, System.IO.Compression.CompressionMode.Compress, true);
				bw = new BinaryWriter(stream, Encoding.UTF8, true);
			}

			// Write header info
			this.headerInfo.CopyPciture(bw);

			// Write group hash
			bw.Write(this.GroupHash);

			// Write amount of clusters
			bw.Write(this.clusters.Count);

			// Write amount of sets
			bw.Write(this.sets.Count);

			// Write sets
			foreach (TextFileProvider set in sets) {
				// Host indexes are copied as raw bytes, four per int, so a set with 3 hops adds a
				// 12-byte block after its three scalar fields.
				bw.Write(set.HopCount);
				bw.Write(set.SampleStart);
				bw.Write(set.SampleEnd);

				byte[] buf = new byte[set.HopCount * sizeof(int)];
				Buffer.BlockCopy(set.HostIndexes.ToArray(), 0, buf, 0, buf.Length);

				bw.Write(buf);
			}

			// Write times
			bw.Write(times.Length - 1);
			// All times.Length doubles follow at 8 bytes each, after a count that is the length
			// minus one.
			byte[] tbuf = new byte[times.Length * sizeof(double)];
			Buffer.BlockCopy(times, 0, tbuf, 0, tbuf.Length);
			bw.Write(tbuf);

			// Write clusters
			foreach (RegistryAttribute x in clusters) {
				// Address
				bw.WriteLenPrefixString(x.IPAddress);
				// Host
				bw.WriteLenPrefixString(x.HostName);
				// UniqueID
				bw.WriteLenPrefixString(x.UniqueID);
				// SampleCount
				bw.Write(x.SampleCount);
				// StartOffset
				bw.Write(x.StartOffset);

				// Latencies are shorts, so SampleCount samples take SampleCount * 2 bytes; 5
				// samples give 10 bytes.
				int y = x.SampleCount * 2;
				byte[] xbuf = new byte[y];
				Buffer.BlockCopy(x.Latencies.ToArray(), 0, xbuf, 0, xbuf.Length);
				bw.Write(xbuf);
			}

			// Write amount of comments
			bw.Write(comments.Count);
			// Each comment is written as its text, then the sample index, then the host number.
			foreach (ProcessScope com in comments) {
				bw.WriteLenPrefixString(com.Comment);
				bw.Write(com.SampleNum);
				bw.Write(com.HostNum);
			}

			// Cleanup
			bw.Flush();
			// Disposing the writer and then the deflate stream flushes the final compressed block
			// into fs.
			bw.Dispose();
			if (stream != null) {
				stream.Dispose();
			}
		}

		/// <summary>
		/// This is the only way to construct a FileProvider. The work runs on a thread-pool task
		/// while holding a lock on entities.Entities, so other code locking the same object cannot
		/// change the entities mid-save. Exceptions from the constructor surface through the
		/// returned Task.
		/// </summary>
		public static Task Save(ActionConverter entities, Stream fs, string group, Emulator platform, string os, string build, int maxTargetThreshold, AssemblyOptions settings = null)
		{
			return Task.Run(() => {
				lock (entities.Entities) {
					new FileProvider(entities, fs, group, platform, os, build, maxTargetThreshold, settings);
				}
			});
		}

		/// <summary>
		/// Always marks the file compressed and stamps CurrentSaveVersion, so Header.Read finds no
		/// group or sample strings in files written here.
		/// </summary>
		void InitAppHeaders(ToolbarList hopMonitor)
		{
			fileHeader = new Header() {
				FileId = Header.ExpectedFileId,
				HeaderString = Header.FileHeader,
				FileVersion = Header.CurrentSaveVersion,
				IsCompressed = true
			};
		}

		/// <summary>
		/// TimeZone drops the minus sign from the base offset, so both -5 and +5 hours become
		/// "UTC5". TimeOffset instead uses the offset in effect now, in minutes, so daylight saving
		/// is included. TimeOfSave is passed UtcNow, which DateTimeToOaDate converts to local time.
		/// </summary>
		void InitInfo(ToolbarList hopMonitor, Hosts hosts, Emulator platform, string os, string build)
		{
			DateTime now = DateTime.Now;

			headerInfo = new AddinToken() {
				Version = 1.00m,
				Platform = platform,
				OS = os,
				Build = build,
				OriginalTarget = hosts.TargetHost.AliasName,
				TargetIP = hosts.TargetHost.IPAddress.ToString(),
				TargetName = hosts.TargetHost.HostName,
				TimeZone = $"UTC{TimeZoneInfo.Local.BaseUtcOffset.TotalHours.ToString().Replace("-", "")}",
				TimeOffset = (short) TimeZoneInfo.Local.GetUtcOffset(now).TotalMinutes,
				TimeOfSave = MapManager.DateTimeToOaDate(DateTime.UtcNow)
			};
		}

		/// <summary>
		/// Addresses for which EmulatorLoader.ClearTextFile returns true are written as "-".
		/// InitClusters clears the host name in the same case.
		/// </summary>
		string GetIPAddress(IPAddress ip)
		{
			if (EmulatorLoader.ClearTextFile(ip)) {
				return "-";
			}
			else {
				return ip.ToString();
			}
		}

		/// <summary>
		/// When MenuConverter.ClearTextFile returns true, traces come from the settings-aware
		/// AllocateBuilder. With a positive threshold, only the last maxTargetThreshold traces are
		/// kept: 120 traces with a threshold of 100 skip the first 20.
		/// </summary>
		void InitResults(ActionConverter entities, int maxTargetThreshold, AssemblyOptions settings = null)
		{
			comments = new List<ProcessScope>();
			clusters = new List<RegistryAttribute>();
			sets = new List<TextFileProvider>();

			IEnumerable<ToolboxHelper> traces;

			if (MenuConverter.ClearTextFile(settings, XmlFileList.currentWrapper)) {
				traces = entities.AllocateBuilder(settings, maxTargetThreshold);

				if (maxTargetThreshold > 0) {
					if (traces.Count() > maxTargetThreshold) {
						traces = traces.Skip(traces.Count() - maxTargetThreshold);
					}
				}
			}
			else {
				traces = entities.AllocateBuilder(maxTargetThreshold);
			}

			// An empty trace list throws before any array is sized.
			if (traces.Count() == 0) {
				throw new DirectoryStream("Unexpected number of samples in range");
			}

			// Allows one slot per trace, one extra per start trace, and one more when the first
			// trace isn't a start trace, because InitTraces also writes a start time for the first
			// trace. For example, 3 traces with one later start trace give 3 + 1 + 1 = 5.
			int numOfTimes = traces.Count() + traces.Count(y => y.IsStartTrace);

			if (!traces.First().IsStartTrace) {
				numOfTimes++;
			}

			times = new double[numOfTimes];

			InitTraces(entities, traces);

			InitComments(entities);
		}

		/// <summary>
		/// Keeps only comments that aren't deleted. CopyOutline gives a sample index for the
		/// comment's date, and a negative result is replaced by its bitwise complement, so -4
		/// becomes 3. HostNum is left at its default.
		/// </summary>
		void InitComments(ActionConverter entities)
		{
			IEnumerable<SymbolHelper> comments = entities.Entities.Comments.OpenSelection(x => !x.Deleted);
			foreach (SymbolHelper comment in comments) {
				ProcessScope file = new ProcessScope();
				int sampleOffset = entities.Entities.SampleSets.CopyOutline(comment.Date);
				if (sampleOffset < 0) {
					sampleOffset = ~sampleOffset;
				}
				file.SampleNum = sampleOffset;
				file.Comment = comment.Contents;
				this.comments.Add(file);
			}
		}

		/// <summary>
		/// Walks the traces in order, assigning sample numbers and filling times, sets and cluster
		/// latencies. Incomplete traces are skipped and never become prevTrace.
		/// </summary>
		void InitTraces(ActionConverter entities, IEnumerable<ToolboxHelper> traces)
		{
			var hostIndices = new Dictionary<string, int>(entities.Hosts.Count);

			ToolboxHelper prevTrace = null;
			TextFileProvider clusterSetFile = null;

			int sample = 0;
			int timeOffset = 0;
			foreach (var trace in traces) {
				// Skip incomplete traces
				if (!trace.IsComplete) {
					continue;
				}

				// Start a new set unless the trace shares the previous result
				bool sameResult = prevTrace != null && object.ReferenceEquals(trace.ClearTextFile, prevTrace.ClearTextFile);

				// A new set starts when the trace's result object differs by reference from the
				// previous complete trace's. Its clusters are registered at the current sample.
				if (!sameResult) {
					ushort hopCount = trace.ClearTextFile.Hosts.LastHopNumber;
					clusterSetFile = new TextFileProvider() {
						SampleStart = sample,
						HopCount = trace.ClearTextFile.Hosts.LastHopNumber,
						HostIndexes = new int[hopCount]
					};

					sets.Add(clusterSetFile);

					InitClusters(entities, trace, sample, hostIndices, entities.Entities, clusterSetFile, hopCount);
				}

				// Add to time list if this the first time
				if (trace.IsStartTrace || timeOffset == 0) {
					times[timeOffset] = MapManager.DateTimeToOaDate(TemplateConverter.ClearTextFile(trace.TraceDatime, trace.TraceInterval));
					timeOffset++;

					if (sample != 0) {
						sample++;
					}
				}

				// SampleEnd is exclusive and updated per trace. sample is incremented before
				// InitLatencies, so its sampleOffset is one past the index being filled.
				clusterSetFile.SampleEnd = sample + 1;
				times[timeOffset] = MapManager.DateTimeToOaDate(trace.TraceDatime);
				timeOffset++;
				sample++;

				InitLatencies(trace, sample, hostIndices, entities.Entities, entities.Hosts);

				prevTrace = trace;
			}
		}

		/// <summary>
		/// Maps hops 1 to hopCount onto cluster indexes, using EmptyHost for missing hops. The key
		/// is the HostID plus its occurrence count in this route, so a host seen twice gets "7-1"
		/// and "7-2" and two clusters. hostIndices spans all sets, so a later set reuses existing
		/// clusters; a new cluster takes the current sample as StartOffset.
		/// </summary>
		void InitClusters(ActionConverter entities, ToolboxHelper trace, int sampleOffset, Dictionary<string, int> hostIndices, ToolbarList hops, TextFileProvider clusterSetFile, ushort hopCount)
		{
			Dictionary<FunctionDesigner, int> sampleIndices = new Dictionary<FunctionDesigner, int>();

			for (int i = 0; i < hopCount; i++) {
				string key = string.Empty;
				FunctionDesigner host;
				if (!trace.ClearTextFile.Hosts.TryGetHost((ushort) (i + 1), out host)) {
					host = entities.Hosts.EmptyHost;
				}

				int sidx = 0;
				if (sampleIndices.TryGetValue(host, out sidx)) {
					sidx++;
				}
				else {
					sidx = 1;
				}

				sampleIndices[host] = sidx;

				key = string.Concat(host.HostID, "-", sidx);
				int idx;
				if (!hostIndices.TryGetValue(key, out idx)) {
					// The UniqueID joins the fixed prefix with the hex bytes of HostID and of
					// entities' hash code.
					string uniqueId = string.Concat("PPV5X_", BitConverter.ToString(BitConverter.GetBytes(host.HostID)).Replace("-", string.Empty), "-", BitConverter.ToString(BitConverter.GetBytes(entities.GetHashCode())).Replace("-", string.Empty));
					idx = clusters.Count;
					hostIndices.Add(key, idx);
					RegistryAttribute hp = new RegistryAttribute() {
						IPAddress = GetIPAddress(host.IPAddress),
						HostName = EmulatorLoader.ClearTextFile(host.IPAddress) ? string.Empty : host.PreferredName,
						UniqueID = uniqueId,
						StartOffset = sampleOffset,
						Latencies = new List<short>(sampleOffset)
					};
					clusters.Add(hp);
				}

				// HostIndexes[i] belongs to hop number i + 1.
				clusterSetFile.HostIndexes[i] = idx;
			}
		}

		/// <summary>
		/// Appends one latency per hop to the cluster found with the same HostID-occurrence key
		/// InitClusters built. A key that was never registered makes the dictionary lookup throw. A
		/// hop with no latency entry gets the handlerInitialized value.
		/// </summary>
		void InitLatencies(ToolboxHelper trace, int sampleOffset, Dictionary<string, int> hostIndices, ToolbarList entities, Hosts hosts)
		{
			Dictionary<FunctionDesigner, int> sampleIndices = new Dictionary<FunctionDesigner, int>();

			foreach (var hop in trace.ClearTextFile.Hosts) {
				ushort hopNum = hop.Key;
				FunctionDesigner host = hop.Value;
				string key = string.Empty;

				int sidx = 0;
				if (sampleIndices.TryGetValue(host, out sidx)) {
					sidx++;
				}
				else {
					sidx = 1;
				}

				sampleIndices[host] = sidx;

				key = string.Concat(host.HostID, "-", sidx);

				float latency;
				if (!trace.HostLatencies.TryGetValue(hopNum, out latency)) {
					latency = EditorService.handlerInitialized;
				}

				RegistryAttribute hopData = clusters[hostIndices[key]];

				// StartOffset + SampleCount is the cluster's next free index. If it already
				// reaches sampleOffset, this sample is filled: EmptyHost is skipped, and any other
				// host throws.
				if (hopData.SampleCount + hopData.StartOffset >= sampleOffset) {
					// Special case
					if (host != hosts.EmptyHost) {
						throw new DirectoryStream("Unexpected number of samples for host");
					}
					continue;
				}

				// For a start trace beyond sample 2, ClearTextFile receives the index two back,
				// and the gap sample gets the node code before the real latency, so SampleCount
				// rises by two. Otherwise it receives the index just before this one.
				if (trace.IsStartTrace && sampleOffset > 2) {
					hopData.ClearTextFile(sampleOffset - 2, MapManager.FastCodeWrapper.A503);
					hopData.Latencies.Add(MapManager.ToShort(EditorService.node));
					hopData.SampleCount++;
				}
				else {
					hopData.ClearTextFile(sampleOffset - 1, MapManager.FastCodeWrapper.A503);
				}

				hopData.Latencies.Add(MapManager.ToShort(latency));
				hopData.SampleCount++;
			}
		}

		readonly uint GroupHash;
		List<ProcessScope> comments;
		double[] times;
		List<RegistryAttribute> clusters;
		List<TextFileProvider> sets;

		Header fileHeader;

		AddinToken headerInfo;
	}

	/// <summary>
	/// Holds the date conversion, length-prefixed string and latency encoding helpers used by the
	/// file format.
	/// </summary>
	public static class MapManager
	{
		/// <summary>
		/// Day zero of the OLE Automation date scale.
		/// </summary>
		public static readonly DateTime LotusToLocalOffset = new DateTime(1899, 12, 30, 0, 0, 0);

		/// <summary>
		/// Adds oDate days to the base, then subtracts tzOffset minutes; 1.5 with an offset of 60
		/// lands one and a half days past the base, less one hour.
		/// </summary>
		public static DateTime OaDateToDateTime(double oDate, int tzOffset)
		{
			DateTime dt = MapManager.LotusToLocalOffset;
			dt = dt.AddDays(oDate);
			return dt.AddMinutes(-tzOffset);
		}

		/// <summary>
		/// Converts dt to local time first, so a UTC value and a local value for the same instant
		/// give the same result.
		/// </summary>
		public static double DateTimeToOaDate(DateTime dt)
		{
			TimeSpan span = dt.ToLocalTime() - MapManager.LotusToLocalOffset;
			return span.TotalDays;
		}

		/// <summary>
		/// Reads a 4-byte length, then that many UTF-8 bytes; a zero or negative length gives an
		/// empty string.
		/// </summary>
		public static string ReadLenPrefixString(this BinaryReader reader)
		{
			int len = reader.ReadInt32();
			if (len > 0) {
				return Encoding.UTF8.GetString(reader.ReadBytes(len));
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// The prefix is the UTF-8 byte count, not the character count, so "é" writes a length of
		/// 2.
		/// </summary>
		public static void WriteLenPrefixString(this BinaryWriter writer, string value)
		{
			byte[] buf = Encoding.UTF8.GetBytes(value);
			writer.Write(buf.Length);
			writer.Write(buf);
		}

		/// <summary>
		/// Four sentinel floats map to reserved codes in FastCodeWrapper. Other negative values
		/// down to -4194304 become 0, and lower values throw. Non-negative values are rounded with
		/// banker's rounding, so 12.6 gives 13 and 12.5 gives 12.
		/// </summary>
		public static short ToShort(float value)
		{
			if (value == EditorService.bal) {
				return FastCodeWrapper.A500;
			}
			else if (value == EditorService.userDataInitialized) {
				return FastCodeWrapper.A503;
			}
			else if (value == EditorService.handlerInitialized) {
				return FastCodeWrapper.A501;
			}
			else if (value == EditorService.node) {
				return FastCodeWrapper.A502;
			}

			if (value < -4194304f) {
				throw new Exception(string.Concat("Value ", value, "f exceeds maximum storable value"));
			}
			else if (value < 0) {
				return 0;
			}
			else {
				return (short) Math.Round(value);
			}
		}

		/// <summary>
		/// Non-negative shorts are plain values. Adding short.MinValue wraps a negative code into a
		/// small index: A501 (-32766) becomes 2 and maps back to handlerInitialized, matching
		/// ToShort. A500 becomes 0, and A502 and A503 become 3 and 4.
		/// </summary>
		public static float FromShort(short value)
		{
			if (value >= 0) {
				return Convert.ToSingle(value);
			}

			value += short.MinValue;
			switch (value) {
				case 0:
				case 1:
					return EditorService.bal;
				case 2:
					return EditorService.handlerInitialized;
				case 3:
					return EditorService.node;
				case 4:
					return EditorService.userDataInitialized;
				default:
					return EditorService.namesInstance;
			}
		}

		/// <summary>
		/// Reserved codes at the bottom of the short range, kept apart from the non-negative values
		/// ToShort produces.
		/// </summary>
		public class FastCodeWrapper
		{
			public FastCodeWrapper()
			{
			}

			public static readonly short A500 = -32768;
			public static readonly short A501 = -32766;
			public static readonly short A502 = -32765;
			public static readonly short A503 = -32764;
			public static readonly short A751 = -32763;
		}
	}

	/// <summary>
	/// Identification block at the start of every file, written before any deflate data.
	/// </summary>
	public class Header
	{
		public const string FileHeader = "IxdaRex Sample File";

		public const byte ExpectedFileId = 0xFF;

		public const decimal OldestSupportedVersion = 2.10m;
		public const decimal Version230 = 2.30m;
		public const decimal Version231 = 2.31m;
		public const decimal Version232 = 2.32m;
		public const decimal Version400 = 4.00m;
		public const decimal Version401 = 4.01m;
		public const decimal CurrentSaveVersion = 4.10m;

		public Header()
		{
		}

		/// <summary>
		/// Writes the id byte, the ASCII header text, one zero byte, the version as a double and
		/// then the compression flag.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			writer.Write(FileId);
			writer.Write(Encoding.ASCII.GetBytes(HeaderString));
			writer.Write(new byte[1]);
			writer.Write((double) this.FileVersion);
			writer.Write(this.IsCompressed);
		}

		/// <summary>
		/// Reads that layout back and throws on a wrong header text, a wrong id or a version below
		/// OldestSupportedVersion.
		/// </summary>
		public static Header Read(BinaryReader reader, out string group, out string sample)
		{
			Header hdr = new Header() {
				HeaderString = string.Empty
			};

			hdr.FileId = reader.ReadByte();
			hdr.HeaderString = new string(reader.ReadChars(FileHeader.Length));

			if (!string.Equals(hdr.HeaderString, FileHeader)) {
				throw new Exception("Unexpected header");
			}

			byte type = reader.ReadByte();
			// Rounding to four places removes the double round-trip error, so a stored 4.10
			// compares equal to CurrentSaveVersion.
			hdr.FileVersion = Math.Round((decimal) reader.ReadDouble(), 4);

			if (hdr.FileVersion < OldestSupportedVersion) {
				throw new Exception("This file no longer supported in this version");
			}

			if (!string.Equals(hdr.HeaderString, FileHeader)) {
				throw new Exception("Unexpected header");
			}

			if (hdr.FileId != ExpectedFileId) {
				throw new Exception("Unexpected header");
			}

			// Files below CurrentSaveVersion carry group and sample strings before the compression
			// flag; for newer files both come back empty.
			if (hdr.FileVersion < CurrentSaveVersion) {
				group = reader.ReadLenPrefixString();
				sample = reader.ReadLenPrefixString();
			}
			else {
				group = string.Empty;
				sample = string.Empty;
			}

			hdr.IsCompressed = reader.ReadBoolean();

			return hdr;
		}

		public byte FileId { get; internal set; }
		public string HeaderString { get; internal set; }
		public decimal FileVersion { get; internal set; }
		public bool IsCompressed { get; set; }
	}
}
