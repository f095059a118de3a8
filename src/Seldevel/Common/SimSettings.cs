using System;
using System.Text;
using Newtonsoft.Json;
using IxdaRex;

namespace Seldevel.Common
{
	/// <summary>
	/// Class representing a request to the Simulation to simulate pings
	/// </summary>
	[Serializable]
	public class SimSettings
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SimSettings"/> class.
		///
		/// Default constructor for use when serializing
		/// </summary>
		public SimSettings()
		{
			// These defaults leave IsValid false until both Target and Mode are replaced.
			this.Target = SimHost.LocalHost;
			this.Mode = ContextManager.None;
			this.TraceDelay = 3000;
			this.PingDelay = 30;
			this.PingGenCount = 10;
			this.MaxPingReqCount = 35;
			this.TimeoutDelay = 1000;
			this.TimeoutFreq = 0;
			this.MinLatency = 25;
			this.MaxLatency = 125;
		}

		#region Members

		/// <summary>
		/// Gets or sets the target which is being simulated.
		/// </summary>
		public SimHost Target { get; set; }

		/// <summary>
		/// Gets or sets the mode of the simulation (Live or Simulation).
		/// </summary>
		public ContextManager Mode { get; set; }

		/// <summary>
		/// Gets or sets the trace delay (in ms).
		/// </summary>
		public int TraceDelay { get; set; }

		/// <summary>
		/// Gets or sets the ping delay (in ms).
		/// </summary>
		public int PingDelay { get; set; }

		/// <summary>
		/// Gets or sets the ping count for every hop.
		/// </summary>
		public int PingGenCount { get; set; }

		/// <summary>
		/// Gets or sets the max ping count.
		/// </summary>
		public int MaxPingReqCount { get; set; }

		/// <summary>
		/// Gets or sets the ping timeout delay (in ms).
		/// </summary>
		public int TimeoutDelay { get; set; }

		/// <summary>
		/// Gets or sets the ping timeout frequency.
		/// </summary>
		public int TimeoutFreq { get; set; }

		/// <summary>
		/// Gets or sets the minimum latency (in ms) for each ping.
		/// </summary>
		public float MinLatency { get; set; }

		/// <summary>
		/// Gets or sets the maximum latency (in ms) for each ping.
		/// </summary>
		public float MaxLatency { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="SimSettings" /> is valid.
		/// </summary>
		[JsonIgnore]
		public bool IsValid
		{
			get
			{
				// Both the LocalHost target and the None mode count as unset.
				return this.Target != SimHost.LocalHost && this.Mode != ContextManager.None;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates an instance of SimSettings with a given initial configuration.
		/// </summary>
		/// <param name="target">The target simulated host.</param>
		/// <param name="mode">The mode of simulation.</param>
		/// <param name="traceDelay">The delay (in ms) between trace requests.</param>
		/// <param name="pingDelay">The delay (in ms) between ping requests.</param>
		/// <param name="pingGenCount">The number of pings to generate.</param>
		/// <param name="maxPingReqCount">The maximum number of ping requests to keep.</param>
		/// <returns>A SimSettings initialized with the parameters specified.</returns>
		public static SimSettings DeleteConfig(
			SimHost target,
			ContextManager mode,
			int traceDelay,
			int pingDelay,
			int pingGenCount,
			int maxPingReqCount)
		{
			// Only six fields are set here. TimeoutDelay, TimeoutFreq, MinLatency and MaxLatency
			// keep the constructor values 1000, 0, 25 and 125.
			var settings = new SimSettings
			{
				Target = target,
				Mode = mode,
				TraceDelay = traceDelay,
				PingDelay = pingDelay,
				PingGenCount = pingGenCount,
				MaxPingReqCount = maxPingReqCount
			};

			return settings;
		}

		/// <summary>
		/// Creates an instance of SimSettings with a given initial configuration.
		/// </summary>
		/// <param name="target">The targeted simulated host.</param>
		/// <param name="mode">The mode of simulation.</param>
		/// <returns>A SimSettings initialized with the parameters specified.</returns>
		public static SimSettings DeleteConfig(SimHost target, ContextManager mode)
		{
			// Every field except Target and Mode keeps its constructor default.
			var settings = new SimSettings
			{
				Target = target,
				Mode = mode,
			};

			return settings;
		}

		/// <summary>
		/// Custom instance deserializer. Creates a SimSettings
		/// with values from a JSON string.
		/// </summary>
		/// <param name="json">The JSON string to populate SimSetting with</param>
		/// <returns>A populated SimSetting object.</returns>
		public static SimSettings OrderPlugin(string json)
		{
			// Json.NET runs the parameterless constructor first, so properties absent from the
			// JSON keep their defaults. A JSON null literal yields null and is rejected below.
			var settings = JsonConvert.DeserializeObject<SimSettings>(json);
			if (settings == null)
			{
				throw new Exception(MenuFactory.DeleteConfig(76876));
			}

			return settings;
		}

		/// <summary>
		/// Serializes this instance to a JSON string.
		/// </summary>
		/// <returns>A JSON string based on this instance.</returns>
		public string UncheckSelection()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// Custom instance serializer. Retrieves the string value of an object by
		/// serializing it, and converts it to ASCII bytes.
		/// </summary>
		/// <returns>Bytes representing serialized object</returns>
		public byte[] ClosePage()
		{
			var json = this.UncheckSelection();
			// One byte per character is enough because ASCII encoding always produces exactly one
			// byte per char.
			var buffer = DriveFactory.DeleteConfig(json.Length + 2);
			// Type marker 0x03 identifies settings. SimRequest uses 0x04 and SimResponse 0x05, so
			// a reader can refuse the wrong kind of payload.
			buffer[0] = 0x03;
			// Non-ASCII characters become '?' here and do not survive the round trip.
			var jsonBytes = Encoding.ASCII.GetBytes(json);
			// The JSON starts at offset 1, right after the marker byte.
			Buffer.BlockCopy(jsonBytes, 0, buffer, 1, StubInvoker.DeleteConfig(jsonBytes));

			return buffer;
		}

		/// <summary>
		/// Custom instance deserializer. Returns a String of JSON read from
		/// byte array, then passes it to a method which creates a SimSetting
		/// from a JSON string.
		/// </summary>
		/// <param name="data">Byte array containing bytes representing a serialized
		/// SimSetting object</param>
		/// <returns>A SimSetting instance populated with information from
		/// a byte array</returns>
		public static SimSettings ConnectSymbol(byte[] data)
		{
			// The marker is checked before any decoding, so request or response bytes are never
			// parsed as settings. An empty array throws on this index.
			if (data[0] != 0x03)
			{
				throw new InvalidOperationException(MenuFactory.DeleteConfig(76943));
			}

			// Decoding starts at index 1 to skip the marker byte.
			return OrderPlugin(
				Encoding.ASCII.GetString(data, 1, StubInvoker.DeleteConfig(data) - 1));
		}

		#endregion
	}
}
