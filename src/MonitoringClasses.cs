/*
 * Plain data holders for monitoring. ConnectionStream carries a session's bucket size and
 * aggregation window, read from the first row of a database reader or copied from another
 * instance, and its ReduceMethod setter clears all three together. Group holds the statistics of
 * one timestamped record. PageSettings copies a host's identity, DirectoryStream carries one hop
 * of a trace, and MethodToken carries a trace time, interval and collector ID. Apart from
 * ConnectionStream, the types only store what callers assign.
 */
using IxdaRex.Core.Global;
using Remoting;
using System;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
    #region Interface Classes/Structs

    public class ConnectionStream
    {
        public ConnectionStream()
        {
        }

        /// <summary>
        /// The stored aggregation settings of a session: the first row holds the bucket size (ms),
        /// the start and the end (ms since 1970, as the session database keeps times), in the
        /// order of the properties below. No row leaves them unset. The reader is closed here.
        /// </summary>
        public ConnectionStream(System.Data.Common.DbDataReader reader)
        {
            // The using block disposes the reader when the constructor ends, whether or not a row
            // was read and even if a read throws.
            using (reader)
            {
                if (reader.Read())
                {
                    // Column 0 is read as whole milliseconds, so 60000 gives a one-minute
                    // BucketSize; columns 1 and 2 become DateTime values through
                    // PluginLoader.ClearTemplate.
                    BucketSize = TimeSpan.FromMilliseconds(reader.GetInt64(0));
                    AggregationStart = PluginLoader.ClearTemplate(reader.GetInt64(1));
                    AggregationEnd = PluginLoader.ClearTemplate(reader.GetInt64(2));
                }
            }
        }

        #region Properties

        public TimeSpan BucketSize
        {
            get;
            set;
        }

        public DateTime AggregationStart
        {
            get;
            set;
        }

        public DateTime AggregationEnd
        {
            get;
            set;
        }

        /// <summary>
        /// Reads true while BucketSize is zero. Assigning it resets BucketSize, AggregationStart
        /// and AggregationEnd to their defaults, whether true or false is assigned, so afterwards
        /// it reads true.
        /// </summary>
        public bool ReduceMethod
        {
            get
            {
                return BucketSize == default(TimeSpan);
            }
            set
            {
                BucketSize = default(TimeSpan);
                AggregationStart = default(DateTime);
                AggregationEnd = default(DateTime);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies all three settings from autoSettings onto this instance, so autoSettings must not
        /// be null.
        /// </summary>
        public void UncheckGroup(ConnectionStream autoSettings)
        {
            this.BucketSize = autoSettings.BucketSize;
            this.AggregationStart = autoSettings.AggregationStart;
            this.AggregationEnd = autoSettings.AggregationEnd;
        }

        #endregion
    }

    public class Group : QueueInvoker
    {
        #region Constructors

        public Group(DateTime timeStamp)
        {
            Timestamp = timeStamp;
        }

        #endregion

        #region Public Properties

        public bool HasNonParticipating { get; set; }

        public bool HasStartStop { get; set; }

        public float Jitter { get; set; }

        /// <summary>
        /// The three latency figures start at -1 rather than 0 until a caller assigns them.
        /// </summary>
        public float LatencyAverage { get; set; } = -1;

        public float LatencyMaximum { get; set; } = -1;

        public float LatencyMinimum { get; set; } = -1;

        public int LostCount { get; set; }

        public int SentCount { get; set; }

        /// <summary>
        /// SentCount minus LostCount, computed on each read and never stored; for example, 10 sent
        /// and 3 lost gives 7.
        /// </summary>
        public int ReduceMethod => SentCount - LostCount;

        public int HostDbID { get; set; }
        public DateTime Timestamp { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the localized StatsRecord format with seven values in this order, so its
        /// placeholders must follow the same order; LatencyMinimum, LatencyMaximum and HostDbID are
        /// left out.
        /// </summary>
        public override string ToString() => string.Format(Localized.UI.StatsRecord.ToString, Timestamp, HasNonParticipating, HasStartStop, Jitter, LatencyAverage, SentCount, LostCount);

        #endregion
    }
    #endregion

    [ConstructClass(ConstructType.All)]
    public class PageSettings : IHostNameResolutionArgs
    {
        #region Constructor

        /// <summary>
        /// Copies HostID, AliasName and HostName from source; CollectorID stays null until it is
        /// set.
        /// </summary>
        public PageSettings(IHost source)
        {
            HostID = source.HostID;
            AliasName = source.AliasName;
            HostName = source.HostName;
        }

        public PageSettings()
        { }

        #endregion

        #region Properties

        public string CollectorID
        {
            get;
            set;
        }

        public int HostID
        {
            get;
            set;
        }

        public string AliasName
        {
            get;
            set;
        }

        public string HostName
        {
            get;
            set;
        }

        #endregion
    }

    #region Arguments
    public class DirectoryStream : EventArgs
    {
        public int TraceNum { get; set; }

        public QueueStream HostInfo { get; set; }

        /// <summary>
        /// Stored as a byte, so hop numbers range from 0 to 255.
        /// </summary>
        public byte HopNum { get; set; }

        public float Latency { get; set; }

        public bool TraceComplete { get; set; }
    }
    #endregion

    #region Database Objects

    [ConstructClass(ConstructType.All)]
    public class MethodToken : INextTraceStartedEventArgs
    {
        #region Properties

        public DateTime TraceDatime
        {
            get;
            set;
        }

        public TimeSpan TraceInterval
        {
            get;
            set;
        }

        public string CollectorID
        {
            get;
            set;
        }

        #endregion

    }
    #endregion
}
