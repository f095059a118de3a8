using System;
using System.Text;
using Newtonsoft.Json;
using IxdaRex;

namespace Seldevel.Common
{
	/// <summary>
	/// Class representing a request from client to gather more information
	/// about a latency simulation.
	/// </summary>
	[Serializable]
	public class SimRequest
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SimRequest"/> class.
		///
		/// Default constructor for use when serializing
		/// </summary>
		public SimRequest()
		{
			// A LocalHost target keeps IsValid false until a real host is assigned.
			this.Target = SimHost.LocalHost;
			this.ReqTraceNum = 0;
			this.HopNum = 0;
			this.TraceNum = 0;
		}

		#region Members

		/// <summary>
		/// Initializes a new instance of the <see cref="SimRequest"/> class.
		/// </summary>
		/// <param name="target">the targeted host to run</param>
		/// <param name="reqTraceNum">the trace request number which led to the ping</param>
		/// <param name="hopNum">the hop of which the ping originated from</param>
		/// <param name="traceNum">the trace of which the ping originated from</param>
		public SimRequest(SimHost target, int reqTraceNum = 0, int hopNum = 0, int traceNum = 0)
		{
			this.Target = target;
			this.ReqTraceNum = reqTraceNum;
			this.HopNum = hopNum;
			this.TraceNum = traceNum;
		}

		/// <summary>
		/// Gets or sets the targeted host for the simulation.
		/// </summary>
		public SimHost Target { get; set; }

		/// <summary>
		/// Gets or sets the request trace number - the trace request number that led to the ping.
		/// </summary>
		/// <remarks>Used for judging expiry</remarks>
		public int ReqTraceNum { get; set; }

		/// <summary>
		/// Gets or sets the hop number - the hop the ping originated from.
		/// </summary>
		public int HopNum { get; set; }

		/// <summary>
		/// Gets or sets the trace number - the trace the ping originated from.
		/// </summary>
		public int TraceNum { get; set; }

		/// <summary>
		/// Gets a value indicating whether the Sim Request has a valid target.
		/// </summary>
		[JsonIgnore]
		public bool IsValid
		{
			get { return this.Target != SimHost.LocalHost; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Custom instance deserializer. Creates a ping request
		/// with values from a JSON string.
		/// </summary>
		/// <param name="json">The JSON string to populate this ping with</param>
		/// <returns>A populated SimRequest object.</returns>
		public static SimRequest DeleteConfig(string json)
		{
			// Properties missing from the JSON keep the constructor values of LocalHost and zeros.
			// A JSON null literal is rejected below.
			var request = JsonConvert.DeserializeObject<SimRequest>(json);
			if (request == null)
			{
				throw new Exception(MenuFactory.DeleteConfig(76876));
			}

			return request;
		}

		/// <summary>
		/// Serializes this instance to a JSON string.
		/// </summary>
		/// <returns>A JSON string based on this instance.</returns>
		public string OrderPlugin()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// Custom instance serializer which first creates the event string using SerializeObject,
		/// and then converts it into ASCII bytes.
		/// </summary>
		/// <returns>Bytes representing serialized object</returns>
		public byte[] UncheckSelection()
		{
			var json = this.OrderPlugin();
			var buffer = DriveFactory.DeleteConfig(json.Length + 2);
			// Marker 0x04 identifies a request and must match the check in ClosePage.
			buffer[0] = 0x04;
			var jsonBytes = Encoding.ASCII.GetBytes(json);
			// JSON bytes follow the marker. ASCII gives one byte per character, and non-ASCII
			// characters become '?'.
			Buffer.BlockCopy(jsonBytes, 0, buffer, 1, StubInvoker.DeleteConfig(jsonBytes));

			return buffer;
		}

		/// <summary>
		/// Custom instance deserializer. Returns a String of JSON read from
		/// byte array, then passes it to a method which creates a SimRequest
		/// from a JSON string.
		/// </summary>
		/// <param name="data">Byte array containing bytes representing a serialized
		/// SimRequest object</param>
		/// <returns>A SimRequest instance populated with information from
		/// a byte array</returns>
		public static SimRequest ClosePage(byte[] data)
		{
			// Buffers carrying another marker are refused before parsing. An empty array throws on
			// this index.
			if (data[0] != 0x04)
			{
				throw new InvalidOperationException(MenuFactory.DeleteConfig(76943));
			}

			// Skips the marker byte at index 0.
			return DeleteConfig(
				Encoding.ASCII.GetString(data, 1, StubInvoker.DeleteConfig(data) - 1));
		}

		#endregion
	}
}
