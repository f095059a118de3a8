using System;
using System.Linq;
using Newtonsoft.Json;
using NLog;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
    [ConstructClass(ConstructType.All)]
    public class BitmapScope : ITraceResult
    {
        /// <summary>
        /// Defaults describe a probe with no reply yet. Latency is NaN rather than 0, so a missing
        /// reply never reads as a 0 ms one. TraceDate is stamped in UTC when the object is built.
        /// </summary>
        public BitmapScope()
        {
            CollectorID = String.Empty;
            TraceNumber = 0;
            SeqNumber = 0;
            TraceDate = DateTime.UtcNow;
            Latency = float.NaN;
            HopHostID = 0;
            ErrorMsg = String.Empty;
            IsEndpoint = false;
            TimedOut = false;
            Completed = false;
        }

        /// <summary>
        /// Builds an error-only result. Every field except ErrorMsg and CollectorID matches the
        /// parameterless defaults.
        /// </summary>
        public BitmapScope(string errorMsg, string collectorID)
        {
            CollectorID = collectorID;
            TraceNumber = 0;
            SeqNumber = 0;
            TraceDate = DateTime.UtcNow;
            Latency = float.NaN;
            HopHostID = 0;
            ErrorMsg = errorMsg;
            IsEndpoint = false;
            TimedOut = false;
            Completed = false;
        }

        public string CollectorID { get; set; }
        public int TraceNumber { get; set; }
        public DateTime TraceDate { get; set; }
        public ushort SeqNumber { get; set; }
        public float Latency { get; set; }
        public int HopHostID { get; set; }
        public string ErrorMsg { get; set; }
        public bool IsEndpoint { get; set; }
        public bool TimedOut { get; set; }
        public bool Completed { get; set; }

        /// <summary>
        /// Any deserialization failure comes back as an error result holding the exception message
        /// and an empty CollectorID instead of throwing. Callers must check ErrorMsg.
        /// </summary>
        public static BitmapScope ReduceMethod(string root)
        {
            try
            {
                return JsonConvert.DeserializeObject<BitmapScope>(root);
            }
            catch (Exception ex)
            {
                return new BitmapScope(ex.Message, String.Empty);
            }
        }

        /// <summary>
        /// Writes all public properties as JSON, in the form ReduceMethod reads back.
        /// </summary>
        public string UncheckGroup()
        {
            return JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            return String.Format("Seq={0} Host={1} Latency={2} Error={3}",
                SeqNumber,
                HopHostID,
                NetworkSet.UnregisterView(Latency, 2, "NA", TreeNodeDesigner.keywordsList),
                ErrorMsg
            );
        }
    }
}
