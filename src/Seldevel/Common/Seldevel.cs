/*
 * Models simulated network route traces. SimHost keeps a named IPv4 address in two synchronised
 * forms. SimHosts is a sorted pool of hosts keyed by their address string. SimTraces fills
 * SimTrace routes with SimPing hops drawn from that pool, each route ending at the target host. A
 * SimTrace falls back to its parent SimTraces for any setting left at zero or default, so the JSON
 * loaders re-link every Parent after reading. The same file holds a watchdog that periodically
 * checks that the WPF dispatcher still answers, and a small width/height value type with equality
 * operators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using IxdaRex;
using IxdaRex.WPF;
using Seldevel.Common;

namespace Seldevel.Common
{
	/// <summary>
	/// A named address whose octet array and IPAddress are kept in step by the two property
	/// setters, so writing either one rebuilds the other.
	/// </summary>
	[Serializable]
	public class SimHost
	{
		[JsonIgnore]
		private IPAddress ipAddress = IPAddress.Any;

		[JsonIgnore]
		private int[] ip = new int[4];

		/// <summary>
		/// One shared placeholder host named "None" with all-zero octets; SimTraces uses it for
		/// hops that time out.
		/// </summary>
		[JsonIgnore]
		public static readonly SimHost activeWrapper = new SimHost("None", new int[4]);

		[JsonIgnore]
		public string IPString => ipAddress.ToString();

		/// <summary>
		/// Octets built from address bytes are never negative, so a sum of zero means all four are
		/// zero, as in 0.0.0.0.
		/// </summary>
		[JsonIgnore]
		public bool IsEmptyHost => ip[0] + ip[1] + ip[2] + ip[3] == 0;

		[JsonIgnore]
		public string DisplayMember => ToString();

		[JsonIgnore]
		public SimHost ValueMember => this;

		[JsonIgnore]
		public IPAddress IPAddress
		{
			get
			{
				return ipAddress;
			}
			set
			{
				ipAddress = value;
				// Rebuilds the octet array so IP keeps matching the address just assigned.
				ip = DeleteConfig(ipAddress);
			}
		}

		public int[] IP
		{
			get
			{
				return ip;
			}
			set
			{
				ip = value;
				// Rebuilds the IPAddress from the octets; Json.NET also goes through this setter
				// when it reads IP, which is how a loaded host gets a usable address.
				ipAddress = UncheckSelection(value);
			}
		}

		public string Name
		{
			get;
			set;
		}

		public SimHost(string name, int[] octets)
		{
			IP = octets;
			Name = name;
		}

		public SimHost(string name, IPAddress address)
		{
			Name = name;
			IP = DeleteConfig(address);
		}

		public SimHost(string name, string address)
		{
			Name = name;
			IP = DeleteConfig(address);
		}

		public SimHost()
		{
			Name = "None";
			IP = new int[4];
		}

		public static int[] DeleteConfig(int first, int second, int third, int fourth)
		{
			int[] octets = new int[4];
			octets[0] = first;
			octets[1] = second;
			octets[2] = third;
			octets[3] = fourth;
			return octets;
		}

		/// <summary>
		/// GetAddressBytes returns four bytes for IPv4 but sixteen for IPv6, and only the first
		/// four are copied, so an IPv6 address keeps just its leading bytes.
		/// </summary>
		public static int[] DeleteConfig(IPAddress address)
		{
			byte[] addressBytes = address.GetAddressBytes();
			int[] octets = new int[4];
			octets[0] = addressBytes[0];
			octets[1] = addressBytes[1];
			octets[2] = addressBytes[2];
			octets[3] = addressBytes[3];
			return octets;
		}

		public static int[] DeleteConfig(string address)
		{
			if (!IPAddress.TryParse(address, out var result))
			{
				return new int[4];
			}
			return DeleteConfig(result);
		}

		/// <summary>
		/// Each int is cast to byte, so in the default unchecked context only its low eight bits
		/// survive, for example 300 becomes 44.
		/// </summary>
		public static byte[] OrderPlugin(int[] octets)
		{
			byte[] bytes = new byte[4];
			bytes[0] = (byte)octets[0];
			bytes[1] = (byte)octets[1];
			bytes[2] = (byte)octets[2];
			bytes[3] = (byte)octets[3];
			return bytes;
		}

		public static IPAddress UncheckSelection(int[] octets)
		{
			return new IPAddress(OrderPlugin(octets));
		}

		/// <summary>
		/// Compares exactly the first four elements, so both arrays must hold at least four.
		/// </summary>
		internal static bool ClosePage(int[] first, int[] second)
		{
			for (int i = 0; i < 4; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the address alone when Name is blank; otherwise the address is followed by a
		/// suffix that BookmarkQueue.DeleteConfig builds from two MenuFactory lookups and the name.
		/// </summary>
		public override string ToString()
		{
			string address = IPString;
			string namePart;
			if (!string.IsNullOrWhiteSpace(Name))
			{
				namePart = BookmarkQueue.DeleteConfig(MenuFactory.DeleteConfig(75807), Name, MenuFactory.DeleteConfig(9358));
			}
			else
			{
				namePart = "";
			}
			return string.Format("{0}{1}", address, namePart);
		}

		public static SimHost ConnectSymbol(string text)
		{
			string name;
			string address;
			if (text.Contains("("))
			{
				char[] separators = new char[1] { '(' };
				string[] parts = text.Split(separators);
				if (parts.Length != 2)
				{
					return null;
				}
				char[] nameTrimChars = new char[2] { ')', ' ' };
				name = parts[0].Trim(nameTrimChars);
				char[] addressTrimChars = new char[2] { ')', ' ' };
				address = parts[1].Trim(addressTrimChars);
			}
			else
			{
				name = "None";
				address = text.Trim();
			}
			if (IPAddress.TryParse(address, out var result))
			{
				return new SimHost(name, result);
			}
			string swap = name;
			name = address;
			address = swap;
			if (IPAddress.TryParse(address, out result))
			{
				return new SimHost(name, result);
			}
			return null;
		}

		/// <summary>
		/// A name made only of '-' characters counts as blank and adds no parenthesised suffix.
		/// </summary>
		public static string ExtractStub(int[] octets, string name)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(ClientStack.SelectMethod(octets));
			char[] trimChars = new char[1] { '-' };
			if (!string.IsNullOrWhiteSpace(name.Trim(trimChars)))
			{
				builder.Append(string.Format(" ({0})", name));
			}
			return builder.ToString();
		}

		public static string ExtractStub(IPAddress address, string name)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(address.ToString());
			char[] trimChars = new char[1] { '-' };
			if (!string.IsNullOrWhiteSpace(name.Trim(trimChars)))
			{
				builder.Append(string.Format(" ({0})", name));
			}
			return builder.ToString();
		}

		public static string ExtractStub(string name, IPAddress address)
		{
			StringBuilder builder = new StringBuilder();
			char[] trimChars = new char[1] { '-' };
			if (!string.IsNullOrWhiteSpace(name.Trim(trimChars)))
			{
				builder.Append(name);
			}
			builder.Append(string.Format(" ({0})", address.ToString()));
			return builder.ToString();
		}

		/// <summary>
		/// Json.NET fills IP and Name through the parameterless constructor; the fields marked
		/// JsonIgnore are rebuilt by the IP setter.
		/// </summary>
		public static SimHost RegisterResource(string json)
		{
			SimHost host = JsonConvert.DeserializeObject<SimHost>(json);
			if (host == null)
			{
				throw new Exception("Instance of SimHost returned as null after deserialization");
			}
			return host;
		}

		public string SelectMethod()
		{
			return JsonConvert.SerializeObject((object)this);
		}
	}
	/// <summary>
	/// A pool of hosts keyed and sorted by their address string, so positional indexing into Values
	/// follows the string order of the addresses.
	/// </summary>
	[Serializable]
	public class SimHosts : SortedList<string, SimHost>
	{
		public SimHosts()
		{
		}

		/// <summary>
		/// Each '*' in the pattern becomes a value from 10 to 239, and every other part must parse
		/// as a byte. The Random seed is fixed, so the same pattern always yields the same address,
		/// for example two calls with "*.*.*.*" return equal octets.
		/// </summary>
		public static SimHost DeleteConfig(string name, string pattern = "*.*.*.*")
		{
			Random random = new Random(294704856);
			char[] separators = new char[1] { '.' };
			string[] parts = pattern.Split(separators);
			int[] octets = new int[4];
			if (parts.Length == 4)
			{
				for (int i = 0; i < 4; i++)
				{
					if (parts[i].Equals("*"))
					{
						octets[i] = random.Next(10, 240);
					}
					else
					{
						octets[i] = byte.Parse(parts[i]);
					}
				}
			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					octets[j] = int.Parse(parts[j]);
				}
			}
			return new SimHost(name, SimHost.DeleteConfig(octets[0], octets[1], octets[2], octets[3]));
		}

		/// <summary>
		/// Adds hosts that share three random leading octets and differ only in the last one. The
		/// fixed seed makes the generated set the same on every call. count is capped at 100, and
		/// toAdd is count minus Count plus one, so an empty pool asked for 100 gets up to 101
		/// entries, named Asn0 onward.
		/// </summary>
		public void OrderPlugin(int count)
		{
			if (count > 100)
			{
				count = 100;
			}
			Random random = new Random(490267354);
			int firstOctet = random.Next(10, 240);
			int secondOctet = random.Next(10, 240);
			int thirdOctet = random.Next(10, 240);
			int toAdd = count - Count + 1;
			int collisions = 0;
			for (int i = 0; i < toAdd; i++)
			{
				bool exists = default(bool);
				// A last octet that is already present is redrawn. collisions is counted across
				// the whole method, so once it reaches 100 each later slot gets one attempt and is
				// skipped on a clash.
				do
				{
					SimHost host = new SimHost($"Asn{i}", SimHost.DeleteConfig(firstOctet, secondOctet, thirdOctet, random.Next(10, 240)));
					exists = Keys.Contains(host.IPString);
					if (!exists)
					{
						Add(host.IPString, host);
					}
					else
					{
						collisions++;
					}
				}
				while (exists && collisions < 100);
			}
		}

		/// <summary>
		/// Looks the host up by its address text and returns null when no host has that address.
		/// </summary>
		public SimHost UncheckSelection(IPAddress address)
		{
			if (TryGetValue(address.ToString(), out var value))
			{
				return value;
			}
			return null;
		}

		public SimHost UncheckSelection(int[] octets)
		{
			return UncheckSelection(SimHost.UncheckSelection(octets));
		}

		/// <summary>
		/// A blank name returns EmulatorDictionary.activeWrapper. Otherwise it returns the first
		/// host whose Name matches without regard to case, or null when none does.
		/// </summary>
		public SimHost ClosePage(string name)
		{
			SimHost result = EmulatorDictionary.activeWrapper;
			if (!string.IsNullOrWhiteSpace(name))
			{
				result = Enumerable.FirstOrDefault(base.Values.Cast<SimHost>().Where(host => host.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)));
			}
			return result;
		}
	}
	/// <summary>
	/// One simulated route. Each Default setting left at zero or its enum default means "use the
	/// parent's value", which the getter methods below resolve through Parent.
	/// </summary>
	[Serializable]
	public class SimTrace
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public ContextManager DefaultMode = ContextManager.activeUrl;

		public float DefaultMinimum;

		public float DefaultMaximum;

		public float DefaultTimeoutDelay;

		public int DefaultTimeoutFreq;

		[JsonProperty("Trace")]
		public int TraceNumber
		{
			get;
			set;
		}

		public bool IsActive
		{
			get;
			set;
		}

		[JsonProperty]
		public List<SimPing> Hops
		{
			get;
			set;
		}

		[JsonIgnore]
		internal SimTraces Parent
		{
			get;
			set;
		}

		public SimTrace(SimTraces parent, int traceNumber, ContextManager mode = ContextManager.activeWrapper, float minimum = 0f, float maximum = 0f, float timeoutDelay = 0f, int timeoutFreq = 0)
		{
			Parent = parent;
			TraceNumber = traceNumber;
			IsActive = true;
			DefaultMode = mode;
			DefaultMinimum = minimum;
			DefaultMaximum = maximum;
			DefaultTimeoutDelay = timeoutDelay;
			DefaultTimeoutFreq = timeoutFreq;
			Hops = new List<SimPing>();
		}

		/// <summary>
		/// Json.NET builds traces through this constructor. Parent starts as
		/// AspectService.activeWrapper and is replaced by the SimTraces loaders once reading ends.
		/// </summary>
		[JsonConstructor]
		public SimTrace()
		{
			Parent = AspectService.activeWrapper;
			TraceNumber = 0;
			IsActive = true;
			DefaultMode = ContextManager.activeWrapper;
			DefaultMinimum = 0f;
			DefaultMaximum = 0f;
			DefaultTimeoutDelay = 0f;
			DefaultTimeoutFreq = 0;
			Hops = new List<SimPing>();
		}

		/// <summary>
		/// This method and the four after it return the trace's own setting when it is set, and
		/// otherwise the value from Parent, so Parent must be assigned before any of them is
		/// called.
		/// </summary>
		public ContextManager DeleteConfig()
		{
			if (DefaultMode == default(ContextManager))
			{
				return Parent.DefaultMode;
			}
			return DefaultMode;
		}

		public float OrderPlugin()
		{
			if (DefaultMinimum == 0f)
			{
				return Parent.DefaultMinimum;
			}
			return DefaultMinimum;
		}

		public float UncheckSelection()
		{
			if (DefaultMaximum == 0f)
			{
				return Parent.DefaultMaximum;
			}
			return DefaultMaximum;
		}

		public float ClosePage()
		{
			if (DefaultTimeoutDelay == 0f)
			{
				return Parent.DefaultTimeoutDelay;
			}
			return DefaultTimeoutDelay;
		}

		public int ConnectSymbol()
		{
			if (DefaultTimeoutFreq == 0)
			{
				return Parent.DefaultTimeoutFreq;
			}
			return DefaultTimeoutFreq;
		}

		/// <summary>
		/// Returns true when the trace is switched off.
		/// </summary>
		public bool ExtractStub()
		{
			return !IsActive;
		}

		/// <summary>
		/// This method and the four after it report whether the trace overrides the matching
		/// setting, that is, whether it differs from zero or the enum default.
		/// </summary>
		public bool RegisterResource()
		{
			return DefaultMode != default(ContextManager);
		}

		public bool SelectMethod()
		{
			return !(DefaultMinimum == 0f);
		}

		public bool DisconnectMenuItem()
		{
			return !(DefaultMaximum == 0f);
		}

		public bool ListSelection()
		{
			return !(DefaultTimeoutDelay == 0f);
		}

		public bool ReduceConfig()
		{
			return DefaultTimeoutFreq != 0;
		}

		public override string ToString()
		{
			return string.Format("Trace #{0}", (object)TraceNumber);
		}

		/// <summary>
		/// Lists only the overridden settings, each with a leading ", ". For example, a minimum of
		/// 12.5 and a maximum of 40 give ", Minimum latency: 12.5ms, Maximum latency: 40ms".
		/// </summary>
		private string DescribeDefaults()
		{
			StringBuilder builder = new StringBuilder();
			if (DefaultMode != default(ContextManager))
			{
				builder.AppendFormat(", Mode: {0}", DefaultMode.ToString());
			}
			if (DefaultMinimum != 0f)
			{
				builder.AppendFormat(", Minimum latency: {0}ms", DefaultMinimum.ToString("0.#"));
			}
			if (DefaultMaximum != 0f)
			{
				builder.AppendFormat(", Maximum latency: {0}ms", DefaultMaximum.ToString("0.#"));
			}
			if (DefaultTimeoutDelay != 0f)
			{
				builder.AppendFormat(", Timemout delay: {0}ms", DefaultTimeoutDelay.ToString("0.#"));
			}
			if (DefaultTimeoutFreq != 0)
			{
				builder.AppendFormat(", Timemout frequency: {0}", ClientStack.DeleteConfig(DefaultTimeoutFreq));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Builds a summary such as "Trace #3, Minimum latency: 12.5ms" by joining ToString with
		/// the overridden settings.
		/// </summary>
		public string SplitPane()
		{
			return string.Format("{0}{1}", ToString(), DescribeDefaults());
		}
	}
	/// <summary>
	/// The set of traces toward one target. Its Default values are the fallbacks that each child
	/// SimTrace reads through Parent.
	/// </summary>
	[Serializable]
	public class SimTraces
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public ContextManager DefaultMode
		{
			get;
			set;
		}

		public float DefaultMinimum
		{
			get;
			set;
		}

		public float DefaultMaximum
		{
			get;
			set;
		}

		public float DefaultTimeoutDelay
		{
			get;
			set;
		}

		public int DefaultTimeoutFreq
		{
			get;
			set;
		}

		public int Count
		{
			get
			{
				if (Traces == null)
				{
					return 0;
				}
				return Traces.Count;
			}
		}

		public SimHost Target
		{
			get;
			set;
		}

		public List<SimTrace> Traces
		{
			get;
			set;
		}

		/// <summary>
		/// A pool of candidate hop hosts. It is filled only when traces are generated and is never
		/// serialized.
		/// </summary>
		[JsonIgnore]
		private SimHosts hosts = new SimHosts();

		/// <summary>
		/// Generates traceCount traces toward host at once. The mode, latency and timeout arguments
		/// go to every SimPing; this constructor leaves the Default properties at their type
		/// defaults.
		/// </summary>
		public SimTraces(SimHost host, int traceCount, ContextManager mode = ContextManager.activeUrl, float minLatency = 0f, float maxLatency = 0f, int timeoutFreq = 0, float timeoutDelay = 0f)
		{
			Target = host;
			Traces = new List<SimTrace>();
			DeleteConfig(mode, host, traceCount, minLatency, maxLatency, timeoutFreq, timeoutDelay);
		}

		/// <summary>
		/// Builds a single trace from the settings object, passing the timeout delay converted to
		/// float after the timeout frequency to match this parameter order.
		/// </summary>
		public SimTraces(SimSettings settings)
			: this(settings.Target, 1, settings.Mode, settings.MinLatency, settings.MaxLatency, settings.TimeoutFreq, (float)settings.TimeoutDelay)
		{
		}

		/// <summary>
		/// Builds an empty set for a host with no generated traces; the set keeps the defaults from
		/// the parameterless constructor.
		/// </summary>
		public SimTraces(SimHost host)
			: this()
		{
			Traces = new List<SimTrace>();
			Target = host;
		}

		[JsonConstructor]
		public SimTraces()
		{
			Traces = new List<SimTrace>();
			DefaultMode = ContextManager.activeWrapper;
			DefaultMinimum = 0f;
			DefaultMaximum = 0f;
			DefaultTimeoutDelay = 0f;
			DefaultTimeoutFreq = 0;
		}

		/// <summary>
		/// Rebuilds everything from scratch: it replaces Traces and Target and fills a new host
		/// pool. Each trace then gets 3 to 19 hops, because Random.Next's upper bound is exclusive.
		/// </summary>
		protected void DeleteConfig(ContextManager mode, SimHost host, int traceCount, float minLatency = 0f, float maxLatency = 0f, int timeoutFreq = 0, float timeoutDelay = 0f)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			Traces = new List<SimTrace>();
			Target = host;
			hosts = new SimHosts();
			hosts.OrderPlugin(100);
			Random random = new Random();
			for (int traceNumber = 1; traceNumber <= traceCount; traceNumber++)
			{
				int hopCount = random.Next(3, 20);
				// Only the parent and the number are passed, so each trace keeps its own defaults
				// and inherits from this set.
				SimTrace trace = new SimTrace(this, traceNumber);
				for (ushort hopNumber = 1; hopNumber <= hopCount; hopNumber = (ushort)(hopNumber + 1))
				{
					// Middle hops use the pool host at sorted position hopNumber. The last hop is
					// always Target, so every route ends at the destination.
					SimHost hopHost = ((hopNumber != hopCount) ? hosts.Values[hopNumber] : Target);
					double latency;
					// Random.Next(1, timeoutFreq) returns 1 to timeoutFreq minus 1. With
					// timeoutFreq 4 a hop times out one time in three; with 1 it always times out.
					// A timed-out hop uses the placeholder host and the fixed timeout delay as its
					// latency.
					if (timeoutFreq > 0 && random.Next(1, timeoutFreq) == 1)
					{
						hopHost = SimHost.activeWrapper;
						latency = timeoutDelay;
						trace.Hops.Add(new SimPing(trace, hopNumber, hopHost.IP, hopHost.Name, latency, true, mode, minLatency, maxLatency, timeoutFreq, timeoutDelay));
						continue;
					}
					// Picks a latency uniformly from minLatency up to maxLatency; for example,
					// with 10 and 50 and a draw of 0.25, the latency is 20.
					latency = random.NextDouble() * (double)(maxLatency - minLatency) + (double)minLatency;
					SimPing ping = new SimPing(trace, hopNumber, hopHost.IP, hopHost.Name, latency, false, mode, minLatency, maxLatency, timeoutFreq, timeoutDelay);
					trace.Hops.Add(ping);
				}
				Traces.Add(trace);
			}
		}

		public bool OrderPlugin()
		{
			return DefaultMode != default(ContextManager);
		}

		public bool UncheckSelection()
		{
			return !(DefaultMinimum == 0f);
		}

		public bool ClosePage()
		{
			return !(DefaultMaximum == 0f);
		}

		public bool ConnectSymbol()
		{
			return !(DefaultTimeoutDelay == 0f);
		}

		public bool ExtractStub()
		{
			return DefaultTimeoutFreq != 0;
		}

		/// <summary>
		/// Writes this set as JSON to a file named from the target name with a ".trc" extension,
		/// inside the expanded folder. The folder is created before the name check, so a failed
		/// name still leaves the folder in place. FileMode.Create overwrites an existing file.
		/// Returns the full file path.
		/// </summary>
		public string RegisterResource(string folder = "{CommonApplicationData}\\ZennoNex", bool indented = false)
		{
			folder = ActivatorResolver.UncheckSelection(folder);
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			if (Target == null || string.IsNullOrWhiteSpace(Target.Name))
			{
				throw new Exception("Target name is empty");
			}
			string fileName = ActivatorResolver.ClosePage(Target.Name);
			if (string.IsNullOrWhiteSpace(fileName))
			{
				throw new Exception("Unable to format target name: is it empty?");
			}
			folder = Path.Combine(folder, Path.ChangeExtension(fileName, "trc"));
			using (FileStream stream = File.Open(folder, FileMode.Create))
			{
				using StreamWriter textWriter = new StreamWriter(stream);
				using JsonWriter jsonWriter = new JsonTextWriter(textWriter);
				jsonWriter.Formatting = indented ? Formatting.Indented : Formatting.None;
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(jsonWriter, this);
			}
			return folder;
		}

		/// <summary>
		/// Any failure while opening or parsing is rethrown with the path in the message and the
		/// original exception inside.
		/// </summary>
		public static SimTraces SelectMethod(string path)
		{
			SimTraces traces = AspectService.activeWrapper;
			try
			{
				using (FileStream stream = File.Open(path, FileMode.Open))
				{
					using StreamReader textReader = new StreamReader(stream);
					JsonTextReader jsonReader = new JsonTextReader(textReader);
					try
					{
						traces = new JsonSerializer().Deserialize<SimTraces>(jsonReader);
					}
					finally
					{
						if (jsonReader != null)
						{
							((IDisposable)jsonReader).Dispose();
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception($"Read {path} failed, message: {ex.Message}", ex);
			}
			// Parent links are JsonIgnore and so are absent after loading. They are re-linked here
			// so the fallback getters on traces and hops reach their owners.
			foreach (SimTrace trace in traces.Traces)
			{
				trace.Parent = traces;
				foreach (SimPing hop in trace.Hops)
				{
					hop.Parent = trace;
				}
			}
			return traces;
		}

		/// <summary>
		/// Turns a host name into a ".trc" file name; a blank formatted name is returned as it is,
		/// without an extension.
		/// </summary>
		public static string DisconnectMenuItem(string hostName)
		{
			string fileName = ActivatorResolver.ClosePage(hostName);
			if (!string.IsNullOrWhiteSpace(fileName))
			{
				fileName = Path.ChangeExtension(fileName, "trc");
			}
			return fileName;
		}

		/// <summary>
		/// With no folder, returns the bare file name. A folder that is given is expanded and must
		/// already exist, or an exception is thrown.
		/// </summary>
		public static string ListSelection(string hostName, string folder = null)
		{
			string fileName = DisconnectMenuItem(hostName);
			if (folder != null)
			{
				folder = ActivatorResolver.UncheckSelection(folder);
			}
			if (string.IsNullOrWhiteSpace(fileName))
			{
				throw new Exception("Unable to extract file name from host name");
			}
			if (folder != null)
			{
				if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
				{
					throw new Exception("Target folder does not exist");
				}
				fileName = Path.Combine(folder, fileName);
			}
			return fileName;
		}

		public static SimTraces SelectMethod(SimHost host, string folder)
		{
			return SelectMethod(ListSelection(host.Name, folder));
		}

		/// <summary>
		/// Loads a set from a JSON string and restores the same Parent links as the file loader.
		/// </summary>
		public static SimTraces ReduceConfig(string json)
		{
			SimTraces traces = JsonConvert.DeserializeObject<SimTraces>(json);
			if (traces == null)
			{
				throw new Exception("Instance of SimHost returned as null after deserialization");
			}
			foreach (SimTrace trace in traces.Traces)
			{
				trace.Parent = traces;
				foreach (SimPing hop in trace.Hops)
				{
					hop.Parent = trace;
				}
			}
			return traces;
		}

		/// <summary>
		/// Returns the plain JSON, or with compress set, whatever ClientStack.ListSelection makes
		/// from that JSON.
		/// </summary>
		public string DeployDockingPane(bool compress)
		{
			string json = JsonConvert.SerializeObject((object)this);
			if (compress)
			{
				return ClientStack.ListSelection(json);
			}
			return json;
		}

		private string DescribeDefaults()
		{
			StringBuilder builder = new StringBuilder();
			if (DefaultMode != default(ContextManager))
			{
				string format = ", Mode: {0}";
				ContextManager defaultMode = DefaultMode;
				builder.AppendFormat(format, defaultMode.ToString());
			}
			if (DefaultMinimum != 0f)
			{
				builder.AppendFormat(", Minimum latency: {0}ms", DefaultMinimum.ToString("0.#"));
			}
			if (DefaultMaximum != 0f)
			{
				builder.AppendFormat(", Maximum latency: {0}ms", DefaultMaximum.ToString("0.#"));
			}
			if (DefaultTimeoutDelay != 0f)
			{
				builder.AppendFormat(", Timemout delay: {0}ms", DefaultTimeoutDelay.ToString("0.#"));
			}
			if (DefaultTimeoutFreq != 0)
			{
				builder.AppendFormat(", Timemout frequency: {0}", ClientStack.DeleteConfig(DefaultTimeoutFreq));
			}
			return builder.ToString();
		}

		public string DisableEditor()
		{
			return string.Format("{0}{1}", SimHost.ExtractStub(Target.Name, Target.IPAddress), DescribeDefaults());
		}
	}
}
namespace IxdaRex
{
	/// <summary>
	/// A watchdog that runs on its own long-running task and checks whether the WPF dispatcher
	/// still processes work.
	/// </summary>
	public class DeviceCollection
	{
		private const double PollSeconds = 5.0;

		private const double ResponseTimeoutSeconds = 60.0;

		private static DeviceCollection instance;

		public static bool cwb = true;

		public static double fontMap = 60.0;

		private CancellationTokenSource cancellation = new CancellationTokenSource();

		private AutoResetEvent dispatcherResponded = new AutoResetEvent(initialState: false);

		private AutoResetEvent exitSignal = new AutoResetEvent(initialState: false);

		private static bool skipCheck = false;

		/// <summary>
		/// Hooking Application.Exit lets shutdown stop the worker loop; this needs
		/// Application.Current to exist when the instance is created.
		/// </summary>
		private DeviceCollection()
		{
			Application.Current.Exit += new ExitEventHandler(OnApplicationExit);
			Task task = Task.Factory.StartNew((Action)RunWatchdog, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Suppresses the next hang report only; the worker clears the flag after every check.
		/// </summary>
		public static void DeleteConfig()
		{
			skipCheck = true;
		}

		/// <summary>
		/// Creates the single instance, and so starts the watchdog, on the first call; later calls
		/// do nothing.
		/// </summary>
		public static void OrderPlugin()
		{
			if (instance == null)
			{
				instance = new DeviceCollection();
			}
		}

		private void RunWatchdog()
		{
			Thread.CurrentThread.Name = "ping worker";
			while (!cancellation.IsCancellationRequested)
			{
				if (cwb)
				{
					// Queues a tiny callback on the UI thread; if it runs, it signals
					// dispatcherResponded.
					Application.Current.Dispatcher.InvokeAsync((Action)OnDispatcherResponded);
					// A report goes to MainWindow.ExceptionHandler only when no signal arrived
					// within 60 seconds, the app is not exiting, no skip was requested and
					// checking is still switched on.
					if (!dispatcherResponded.WaitOne(TimeSpan.FromSeconds(ResponseTimeoutSeconds)) && !cancellation.IsCancellationRequested && !skipCheck && cwb)
					{
						MainWindow.ExceptionHandler?.SelectMethod(new CommandFactory());
					}
					skipCheck = false;
				}
				// Waits 5 seconds between checks, but returns at once when exit sets exitSignal.
				bool complete = exitSignal.WaitOne(TimeSpan.FromSeconds(PollSeconds));
			}
		}

		/// <summary>
		/// Sets both events so the worker wakes from whichever wait it is in and then sees the
		/// cancellation.
		/// </summary>
		private void OnApplicationExit(object sender, ExitEventArgs e)
		{
			cancellation.Cancel();
			bool flag = exitSignal.Set();
			dispatcherResponded.Set();
		}

		private void OnDispatcherResponded()
		{
			bool flag = dispatcherResponded.Set();
		}
	}
}
namespace IxdaRex.WPF
{
	/// <summary>
	/// A width and height pair that can be set only through the constructor. ToString gives a form
	/// such as "200x100".
	/// </summary>
	public class ControlElementSize
	{
		public double Width
		{
			get;
			private set;
		}

		public double Height
		{
			get;
			private set;
		}

		public ControlElementSize(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public override string ToString()
		{
			return $"{Width}x{Height}";
		}

		/// <summary>
		/// Two sizes are equal only when both width and height match exactly as doubles.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is ControlElementSize))
			{
				return false;
			}
			if (((ControlElementSize)obj).Width == Width)
			{
				return ((ControlElementSize)obj).Height == Height;
			}
			return false;
		}

		/// <summary>
		/// Two null references compare equal, a null and a non-null compare unequal, and otherwise
		/// the comparison uses Equals.
		/// </summary>
		public static bool operator ==(ControlElementSize a, ControlElementSize b)
		{
			if ((object)a == null)
			{
				if ((object)b == null)
				{
					return true;
				}
			}
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			return a.Equals(b);
		}

		public static bool operator !=(ControlElementSize a, ControlElementSize b)
		{
			return !(a == b);
		}
	}
}
