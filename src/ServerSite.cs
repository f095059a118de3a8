/*
 * Holds the result of one hop of a trace as a settable record implementing ITraceResult, and
 * converts it to and from JSON with Newtonsoft.Json. A failed deserialization becomes an instance
 * whose ErrorMsg carries the exception message, so parsing never throws to the caller.
 */
using Newtonsoft.Json;
using IxdaRex;
using IxdaRex.Remoting;
using System;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
#pragma warning disable 1591

    [ConstructClass(ConstructType.All)]
    public class ServerSite : ITraceResult
    {
        /// <summary>
        /// Starts with empty strings, zero counters, no latency and all flags false, and stamps the
        /// record with the current UTC time.
        /// </summary>
        public ServerSite()
        {
            this.CollectorID = string.Empty;
            this.TraceNumber = 0;
            this.SeqNumber = 0;
            this.TraceDate = DateTime.UtcNow;
            // NaN means no round trip was measured. Since NaN never equals itself, test it with
            // float.IsNaN rather than ==.
            this.Latency = float.NaN;
            this.HopHostID = 0;
            this.ErrorMsg = string.Empty;

            this.IsEndpoint = false;
            this.TimedOut = false;
            this.Completed = false;
        }



        /// <summary>
        /// Builds an error result with the same defaults as the parameterless constructor, but with
        /// the given message and collector id.
        /// </summary>
        public ServerSite(string Message, string CollectorID)
        {
            this.CollectorID = CollectorID;
            this.TraceNumber = 0;
            this.SeqNumber = 0;
            this.TraceDate = DateTime.UtcNow;
            this.Latency = float.NaN;
            this.HopHostID = 0;
            this.ErrorMsg = Message;

            this.IsEndpoint = false;
            this.TimedOut = false;
            this.Completed = false;
        }

        #region ITraceResult Members

        private string collectorId;
        private int traceNumber;
        private DateTime traceDate;
        /// <summary>
        /// Unsigned 16-bit, so the sequence number ranges from 0 to 65535.
        /// </summary>
        private ushort seqNumber;
        private float latency;
        private int hopHostId;
        private string errorMsg;
        private bool isEndpoint;
        private bool timedOut;
        private bool completed;

        public string CollectorID { get => collectorId; set => collectorId = value; }

        public int TraceNumber { get => traceNumber; set => traceNumber = value; }

        public DateTime TraceDate { get => traceDate; set => traceDate = value; }

        public ushort SeqNumber { get => seqNumber; set => seqNumber = value; }

        /// <summary>
        /// Round trip time for this packet in milliseconds.
        /// </summary>
        public float Latency { get => latency; set => latency = value; }


        /// <summary>
        /// Gets/sets the host id where the response from.
        /// </summary>
        public int HopHostID { get => hopHostId; set => hopHostId = value; }

        /// <summary>
        /// Gets/sets the Error message.
        /// </summary>
        public string ErrorMsg { get => errorMsg; set => errorMsg = value; }

        /// <summary>
        /// Gets/sets whether this hop trace is the target of trace route.
        /// </summary>
        public bool IsEndpoint { get => isEndpoint; set => isEndpoint = value; }

        /// <summary>
        /// Gets/sets whether this hop trace is already timeout.
        /// </summary>
        public bool TimedOut { get => timedOut; set => timedOut = value; }

        /// <summary>
        /// Gets whther the trace route is completed.
        /// </summary>
        public bool Completed { get => completed; set => completed = value; }
        #endregion

        /// <summary>
        /// Parses JSON into a ServerSite. A JSON null text yields null rather than an instance.
        /// </summary>
        public static ServerSite SplitSymbol(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<ServerSite>(json);
            }
            catch (Exception ex)
            {
                // Any exception, such as one from malformed JSON, is reported through ErrorMsg
                // with an empty CollectorID instead of being rethrown.
                return new ServerSite(ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Serializes this instance to JSON, the counterpart of SplitSymbol.
        /// </summary>
        public string LoadConnection()
        {
            return JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            // Fills the format text in order with the sequence number, the hop host id, the
            // latency passed through PackageService.ClearStream with 2, and the error message.
            return string.Format(MemoryTree.SplitSymbol(62580), this.SeqNumber, this.HopHostID, PackageService.ClearStream(this.Latency, 2, MemoryTree.SplitSymbol(13561), ActivityToken.wrapperCount), this.ErrorMsg);
        }
    }
#pragma warning restore 1591
}
