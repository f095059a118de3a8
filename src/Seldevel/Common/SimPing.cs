namespace Seldevel.Common
{
	using System;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using IxdaRex;

	/// <summary>
	/// Class representing a simulated ping of a single network node.
	/// </summary>
	[Serializable]
	public class SimPing
	{
		/// <summary>
		/// Default minimum possible value, if minimum is not deliberately set.
		/// </summary>
		private const float MIN_SIMULATED_PING_LATENCY = 30; // ms

		/// <summary>
		/// Default maximum possible value, if maximum is not deliberately set.
		/// </summary>
		private const float MAX_SIMULATED_PING_LATENCY = 130; // ms

		/// <summary>
		/// Default ping request count. Once a ping is requested x many times, it is discarded from memory.
		/// </summary>
		private const int DEFAULT_PING_REQ_COUNT = 10; // pings

		/// <summary>
		/// Default timeout delay.
		/// </summary>
		private const float DEFAULT_TIMEOUT_DELAY = 1000; // ms

		/// <summary>
		/// Initializes a new instance of the <see cref="SimPing"/> class.
		///
		/// Default constructor for use when serializing
		/// </summary>
		[JsonConstructor]
		public SimPing()
		{
			this.SeqNumber = 0;
			this.IP = SimHost.LocalHost.IP;
			this.Name = SimHost.LocalHost.Name;
			this.Latency = 0;
			this.IsTimeout = false;
			this.Mode = ContextManager.Live;
			this.Minimum = 0;
			this.Maximum = 0;
			this.TimeoutFreq = 0;
			this.TimeoutDelay = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimPing"/> class.
		/// </summary>
		/// <param name="parent">Parent (hop, or simulation itself, or null) of this ping</param>
		/// <param name="seqNumber">The hop number for the ping.</param>
		/// <param name="ip">The host address for the ping request.</param>
		/// <param name="name">The hostname for the ping request.</param>
		/// <param name="latency">If not a timeout, the round trip time (ms) of the request.</param>
		/// <param name="isTimeout">Flag indicating whether the request timed out.</param>
		/// <param name="mode">The mode of simulation of this hop.</param>
		/// <param name="minimum">The minimum latency for the ping simulation.</param>
		/// <param name="maximum">The maximum latency for the ping simulation.</param>
		/// <param name="timeoutFreq">If timed out, the chance that the request timed out.</param>
		/// <param name="timeoutDelay">If timed out, how long until request timeout.</param>
		public SimPing(
			SimTrace parent,
			ushort seqNumber,
			int[] ip,
			string name,
			double latency,
			bool isTimeout = false,
			ContextManager mode = ContextManager.Live,
			float minimum = 0,
			float maximum = 0,
			int timeoutFreq = 0,
			float timeoutDelay = 0)
		{
			this.Parent = parent;
			this.SeqNumber = seqNumber;
			this.IP = ip;
			this.Name = name;
			this.IsTimeout = isTimeout;
			// A ping that did not time out carries no timeout settings. For a timeout, a zero
			// delay becomes 1000 ms and a zero frequency becomes 10.
			if (!this.IsTimeout)
			{
				this.TimeoutDelay = 0;
				this.TimeoutFreq = 0;
			}
			else
			{
				this.TimeoutDelay = timeoutDelay == 0 ? DEFAULT_TIMEOUT_DELAY : timeoutDelay;
				this.TimeoutFreq = timeoutFreq == 0 ? DEFAULT_PING_REQ_COUNT : timeoutFreq;
			}

			// The double latency is narrowed to float.
			this.Latency = Convert.ToSingle(latency);
			this.Mode = mode;
			// Live pings have no latency range. Simulation turns zero bounds into 30 and 130 ms.
			// Any other mode leaves both bounds at 0.
			switch (this.Mode)
			{
				case ContextManager.Live:
					this.Minimum = 0;
					this.Maximum = 0;
					break;

				case ContextManager.Simulation:
					this.Minimum = minimum == 0 ? MIN_SIMULATED_PING_LATENCY : minimum;
					this.Maximum = maximum == 0 ? MAX_SIMULATED_PING_LATENCY : maximum;
					break;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimPing"/> class.
		/// </summary>
		/// <param name="parent">Parent (hop, or simulation itself, or null) of this ping</param>
		/// <param name="seqNumber">The hop number for the ping.</param>
		/// <param name="ip">The host address for the ping request.</param>
		/// <param name="name">The hostname for the ping request.</param>
		public SimPing(SimTrace parent, ushort seqNumber, int[] ip, string name)
		{
			this.Parent = parent;
			this.SeqNumber = seqNumber;
			this.IP = ip;
			this.Name = name;
			// Parent is assigned first because each helper below reads it to inherit values.
			this.TimeoutFreq = this.DeployDockingPane();
			this.IsTimeout = false;
			this.TimeoutDelay = this.ReduceConfig();
			this.Latency = 0;
			this.Minimum = this.ListSelection();
			this.Maximum = this.DisconnectMenuItem();
			this.Mode = this.SelectMethod();
		}

		/// <summary>
		/// Gets or sets the hop number for the ping.
		/// </summary>
		[JsonProperty("Hop")]
		public ushort SeqNumber { get; set; }

		/// <summary>
		/// Gets or sets the host address for the ping request.
		/// </summary>
		public int[] IP { get; set; }

		/// <summary>
		/// Gets or sets the hostname for the ping request.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the ping latency in milliseconds.
		/// </summary>
		public float Latency { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the ping has timed out.
		/// </summary>
		public bool IsTimeout { get; set; }

		/// <summary>
		/// Gets or sets the simulation mode of the parent hop.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public ContextManager Mode { get; set; }

		/// <summary>
		/// Gets or sets the minimum latency possible.
		/// </summary>
		public float Minimum { get; set; }

		/// <summary>
		/// Gets or sets the maximum latency possible.
		/// </summary>
		public float Maximum { get; set; }

		/// <summary>
		/// Gets or sets the frequency of which this may timeout (if configured to).
		/// </summary>
		public int TimeoutFreq { get; set; }

		/// <summary>
		/// Gets or sets the delay before this ping times out, if it were to timeout (if configured to).
		/// </summary>
		public float TimeoutDelay { get; set; }

		/// <summary>
		/// Gets or sets the parent trace of this ping.
		/// </summary>
		[JsonIgnore]
		public SimTrace Parent { get; set; }

		#region Methods

		/// <summary>
		/// Determines if the ping is valid and as result, if it should be saved to simulation state.
		/// Valid pings are live pings that did not time out.
		/// </summary>
		/// <returns>boolean representing whether this is valid request</returns>
		public bool DeleteConfig()
		{
			// Only live pings that did not time out count here.
			return this.Mode == ContextManager.Live && !this.IsTimeout;
		}

		/// <summary>
		/// Determines if the ping simulation is valid and as result, if it should be saved to simulation state.
		/// </summary>
		/// <returns>boolean representing whether this is valid request</returns>
		public bool OrderPlugin()
		{
			return this.Mode == ContextManager.Simulation;
		}

		/// <summary>
		/// Determines if the ping simulation is valid and as result, if it should be saved to simulation state.
		/// </summary>
		/// <returns>boolean representing whether this is valid request</returns>
		public bool UncheckSelection()
		{
			return this.Mode == ContextManager.Simulation;
		}

		/// <summary>
		/// Determines if the ping is simulated and about to be a timeout, then Trace may need
		/// to make artificial holes.
		/// </summary>
		/// <returns>boolean representing whether to add holes to current trace</returns>
		public bool ClosePage()
		{
			// True only for simulated pings that are marked as timeouts.
			return this.Mode == ContextManager.Simulation && this.IsTimeout;
		}

		/// <summary>
		/// Determines if the ping is a timeout
		/// </summary>
		/// <returns>boolean representing whether to ping is a timeout</returns>
		public bool ConnectSymbol()
		{
			return this.IsTimeout;
		}

		/// <summary>
		/// Method helping ToString, adds additional details to the output
		/// string if timeout.
		/// </summary>
		/// <returns>boolean representing whether ping timed out</returns>
		public bool ExtractStub()
		{
			return this.IsTimeout;
		}

		/// <summary>
		/// Method helping ToString, adds additional details to the output
		/// string if simulated.
		/// </summary>
		/// <returns>boolean representing whether ping was simulated or not</returns>
		public bool RegisterResource()
		{
			return this.Mode == ContextManager.Simulation;
		}

		/// <summary>
		/// Method helping constructor, determines mode of simulation.
		/// </summary>
		/// <returns>ContextManager to set as 'Mode'</returns>
		public ContextManager SelectMethod()
		{
			// Live mode if no parent.
			if (this.Parent == null)
			{
				return ContextManager.Live;
			}

			// The enum's zero value from the parent is treated as unset and falls back to Live.
			var node = this.Parent.DeleteConfig();
			return node != 0 ? node : ContextManager.Live;
		}

		/// <summary>
		/// Method helping constructor, determines maximum allowed latency possible.
		/// </summary>
		/// <returns>maximum latency (ms) allowed to be simulated</returns>
		public float DisconnectMenuItem()
		{
			// Default to constant
			if (this.Parent == null)
			{
				return MAX_SIMULATED_PING_LATENCY;
			}

			float parentArg = this.Parent.UncheckSelection();
			// A zero from the parent means unset and falls back to 130 ms.
			return parentArg != 0 ? parentArg : MAX_SIMULATED_PING_LATENCY;
		}

		/// <summary>
		/// Method helping constructor, determines minimum allowed latency possible.
		/// </summary>
		/// <returns>minimum latency (ms) allowed to be simulated</returns>
		public float ListSelection()
		{
			// Default to constant
			if (this.Parent == null)
			{
				return MIN_SIMULATED_PING_LATENCY;
			}

			float parentArg = this.Parent.OrderPlugin();
			// A zero from the parent means unset and falls back to 30 ms.
			return parentArg != 0 ? parentArg : MIN_SIMULATED_PING_LATENCY;
		}

		/// <summary>
		/// Method helping constructor, determines current timeout delay.
		/// </summary>
		/// <returns>timeout delay (ms)</returns>
		public float ReduceConfig()
		{
			// Default to constant
			if (this.Parent == null)
			{
				return DEFAULT_TIMEOUT_DELAY;
			}

			float parentArg = this.Parent.ClosePage();
			// A zero from the parent means unset and falls back to 1000 ms.
			return parentArg != 0 ? parentArg : DEFAULT_TIMEOUT_DELAY;
		}

		/// <summary>
		/// Method helping constructor, determines timeout frequency.
		/// </summary>
		/// <returns>int representing timeout freq</returns>
		public int DeployDockingPane()
		{
			// Default to constant
			if (this.Parent == null)
			{
				return DEFAULT_PING_REQ_COUNT;
			}

			int parentArg = this.Parent.ConnectSymbol();
			// A zero from the parent means unset and falls back to 10.
			return parentArg != 0 ? parentArg : DEFAULT_PING_REQ_COUNT;
		}

		/// <summary>
		/// Provides a complete String representation of this SimPing.
		/// </summary>
		/// <returns>String representing SimPing object</returns>
		public override string ToString()
		{
			if (this.Mode == ContextManager.Live)
			{
				return this.IsTimeout
						   ? string.Format(MenuFactory.DeleteConfig(77046), this.SeqNumber, SimHost.ExtractStub(this.IP, this.Name), this.TimeoutDelay)
						   : string.Format(MenuFactory.DeleteConfig(77107), this.SeqNumber, SimHost.ExtractStub(this.IP, this.Name), this.Latency);
			}

			if (this.Mode == ContextManager.Simulation)
			{
				return this.IsTimeout
						   ? string.Format(
							   MenuFactory.DeleteConfig(77160),
							   this.SeqNumber,
							   SimHost.ExtractStub(this.IP, this.Name),
							   this.TimeoutFreq,
							   this.TimeoutDelay,
							   this.Minimum,
							   this.Maximum)
						   : string.Format(MenuFactory.DeleteConfig(77352), this.SeqNumber, SimHost.ExtractStub(this.IP, this.Name), this.Minimum, this.Maximum);
			}

			// Modes other than Live, Simulation and None get a fixed text.
			return this.Mode == ContextManager.None
						   ? string.Format(MenuFactory.DeleteConfig(77461), this.SeqNumber, SimHost.ExtractStub(this.IP, this.Name))
						   : MenuFactory.DeleteConfig(77510);
		}

		/// <summary>
		/// Creates a copy of this SimPing with the given parent and hop number.
		/// </summary>
		/// <param name="parent">The parent of the copy.</param>
		/// <param name="seqNumber">The hop number of the copy.</param>
		/// <returns>A copy of this SimPing</returns>
		public SimPing SplitPane(SimTrace parent, ushort seqNumber)
		{
			// The copy goes through the full constructor, so a non-timeout copy loses its timeout
			// settings. Zero bounds or timeout values are replaced by defaults again.
			return new SimPing(parent, seqNumber, this.IP, this.Name, this.Latency, this.IsTimeout, this.Mode, this.Minimum, this.Maximum, this.TimeoutFreq, this.TimeoutDelay);
		}

		/// <summary>
		/// Provides a complete String representation of this SimPing.
		/// </summary>
		/// <returns>String representing SimPing object</returns>
		public string DisableEditor()
		{
			return this.ToString();
		}

		/// <summary>
		/// Method used to simulate a ping request for Trace.
		/// </summary>
		/// <param name="random">random number generator used to calculate the latency</param>
		/// <param name="ip">integer array representing IP associated with ping</param>
		/// <param name="name">string representing associated hostname with ping</param>
		/// <param name="latency">latency in MS</param>
		/// <param name="delay">Delay (ms) associated with the result; in simulation 0 unless the ping timed out</param>
		public void ReplaceDialog(Random random, out int[] ip, out string name, out float latency, out float delay)
		{
			// Set defaults
			ip = ClientOptions.DeleteConfig(4);
			name = string.Empty;
			latency = XmlFileHelper.activeUrl;
			delay = 0;

			// What mode are we in?
			switch (this.Mode)
			{
				case ContextManager.Simulation:
					// Copy the values from the mocked request into new instances so as to prevent unwanted mutation of the mocked request
					ip = this.IP;
					name = this.Name;

					// Generate a boolean variable to determine if/when this request should timeout
					var timeout = false;
					// A frequency of zero or less never produces a timeout.
					if (this.TimeoutFreq > 0)
					{
						// The upper bound of Random.Next is exclusive, so the draw is from 1 to
						// TimeoutFreq - 1. With a frequency of 10 the chance is 1 in 9, and a
						// frequency of 1 or 2 always times out.
						timeout = random.Next(1, this.TimeoutFreq) == 1;
					}

					if (timeout)
					{
						latency = XmlFileHelper.bxe;
						delay = this.TimeoutDelay;
					}
					else
					{
						// Uniform between Minimum (inclusive) and Maximum (exclusive). With bounds
						// 30 and 130 and a draw of 0.25, the latency is 30 + 0.25 × 100 = 55 ms.
						latency = Convert.ToSingle((random.NextDouble() * (this.Maximum - this.Minimum)) + this.Minimum);
					}

					break;

				case ContextManager.Live:
					// Copy the values from the mocked request into new instances so as to prevent unwanted mutation of the mocked request
					ip = this.IP;
					name = this.Name;
					latency = this.Latency;
					// Live mode reports the stored latency as both the latency and the delay.
					delay = this.Latency;
					break;

				default:
					// None and any other mode cannot produce a result.
					throw new InvalidOperationException(MenuFactory.DeleteConfig(77557));
			}
		}

		#endregion
	}
}
