using System;
using System.Text;
using Newtonsoft.Json;
using IxdaRex;

namespace Seldevel.Common
{

	/// <summary>
	/// Class representing the response to a simulation request
	/// </summary>
	[Serializable]
	public class SimResponse
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SimResponse"/> class.
		///
		/// Default constructor for use when serializing
		/// </summary>
		public SimResponse()
		{
			// Latency is not set here and stays at the float default of 0.
			this.Host = SimHost.LocalHost;
			this.TraceNum = 0;
			this.HopNum = 0;
		}

		#region Members

		/// <summary>
		/// Initializes a new instance of the <see cref="SimResponse"/> class.
		/// </summary>
		/// <param name="host">targeted host to be run</param>
		/// <param name="traceNum">the target's trace request number</param>
		/// <param name="hopNum">the hop number of the simulation</param>
		/// <param name="latency">the latency in ms of the hop</param>
		public SimResponse(SimHost host, int traceNum, int hopNum, float latency)
		{
			this.Host = host;
			this.TraceNum = traceNum;
			this.HopNum = hopNum;
			this.Latency = latency;
		}

		/// <summary>
		/// Gets or sets the targeted host for this simulation.
		/// </summary>
		public SimHost Host { get; set; }

		/// <summary>
		/// Gets or sets the trace request number of the request target.
		/// </summary>
		public int TraceNum { get; set; }

		/// <summary>
		/// Gets or sets the hop number of the simulation.
		/// </summary>
		public int HopNum { get; set; }

		/// <summary>
		/// Gets or sets the latency (in ms) of the hop.
		/// </summary>
		public float Latency { get; set; }

		#endregion Members

		#region Methods

		/// <summary>
		/// Custom instance deserializer. Creates a ping response
		/// with values from a JSON string.
		/// </summary>
		/// <param name="json">The JSON string to populate this ping with</param>
		/// <returns>A populated SimResponse object.</returns>
		public static SimResponse DeleteConfig(string json)
		{
			// Missing properties keep the constructor defaults. A JSON null literal is rejected
			// below.
			var response = JsonConvert.DeserializeObject<SimResponse>(json);
			if (response == null)
			{
				throw new Exception(MenuFactory.DeleteConfig(76876));
			}

			return response;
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
			// Marker 0x05 identifies a response and must match the check in ClosePage.
			buffer[0] = 0x05;
			var jsonBytes = Encoding.ASCII.GetBytes(json);
			// JSON bytes follow the marker, one byte per ASCII character.
			Buffer.BlockCopy(jsonBytes, 0, buffer, 1, StubInvoker.DeleteConfig(jsonBytes));

			return buffer;
		}

		/// <summary>
		/// Custom instance deserializer. Returns a String of JSON read from
		/// byte array, then passes it to a method which creates a SimResponse
		/// from a JSON string.
		/// </summary>
		/// <param name="data">Byte array containing bytes representing a serialized
		/// SimResponse object</param>
		/// <returns>A SimResponse instance populated with information from
		/// a byte array</returns>
		public static SimResponse ClosePage(byte[] data)
		{
			// Refuses buffers of another kind. An empty array throws on this index.
			if (data[0] != 0x05)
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
