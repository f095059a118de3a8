/*
 * Holds a session record exposed through ISessionSnapshot: identifiers, time span, target details,
 * modes and state, set either through the full constructor or property by property. DisplayDate
 * turns the start and end times into localized text in one of three layouts. ConditionSerializer
 * derives a status text and a flag from any ISessionSnapshot's State and OriginalTarget.
 * DirectoryEventArgs carries the session ID that XmlFileScope sends when a session is invalidated.
 */
#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Xml;
using Seldevel.Controller;
using Seldevel.Persistence;

#endregion

namespace IxdaRex {
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class DatabaseFactory : ISessionSnapshot {
        #region Database and Xml Row Stuff

        #region Properties

        public long DbID { get; set; }
        public string SessionID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public IPAddress TargetIP { get; set; }
        public SessionPersistenceMode PersistenceMode { get; set; }
        public DynamicDnsMode DynamicDnsMode { get; set; }
        public string SentinelID { get; set; }
        public string MagnetoID { get; set; }
        public long HubSessionID { get; set; }
        public long HubSentinelID { get; set; }
        public CollectorMode CollectorMode { get; set; }
        public int AdHocLoadCycles { get; set; }
        public long SampleCount { get; set; }
        public bool HasSamples { get; set; }
        public string TargetDescription { get; set; }
        public string OriginalTarget { get; set; }
        /// <summary>
        /// Alias and DisplayName parse TargetDescription again on every read, so nothing is cached
        /// and a change to TargetDescription shows up at once.
        /// </summary>
        public string Alias {
            get { return AddressTuple.Parse(TargetDescription).Alias; }
        }
        public string DisplayName {
            get { return AddressTuple.Parse(TargetDescription).DisplayString; }
        }
        public SessionState State { get; set; }

        #endregion

        #region Constructors

        public DatabaseFactory() { }

        /// <summary>
        /// sampleCount arrives as int and widens into the long SampleCount. HasSamples is not set
        /// here and keeps its default of false. State is Unknown when the argument is omitted.
        /// </summary>
        public DatabaseFactory(long dbID, string sessionID, DateTime startTime, DateTime endTime,
                               string originalTarget, string targetDescription, IPAddress targetIP,
                               SessionPersistenceMode persistenceMode, int adHocLoadCycles, int sampleCount,
                               DynamicDnsMode dynamicDnsMode, string magnetoID, string sentinelID, long hubSentinelID,
                               long hubSessionID, CollectorMode collectorMode,
                               SessionState sessionState = SessionState.Unknown) {
            DbID = dbID;
            SessionID = sessionID;
            StartTime = startTime;
            EndTime = endTime;
            TargetDescription = targetDescription;
            OriginalTarget = originalTarget;
            TargetIP = targetIP;
            PersistenceMode = persistenceMode;
            AdHocLoadCycles = adHocLoadCycles;
            SampleCount = sampleCount;
            DynamicDnsMode = dynamicDnsMode;
            SentinelID = sentinelID;
            HubSentinelID = hubSentinelID;
            HubSessionID = hubSessionID;
            MagnetoID = magnetoID;
            CollectorMode = collectorMode;
            HubSessionID = hubSessionID;
            State = sessionState;
        }

        #endregion

        #endregion

        #region Root Display Functions

        public string DisplayDate {
            get {
                // The text uses the current UI culture's short date and time patterns on
                // local-time copies, while the checks below compare the stored StartTime and
                // EndTime as they are.
                CultureInfo cultureInfo = CultureInfo.CurrentUICulture;
                DateTime st = StartTime.ToLocalTime();
                DateTime et = EndTime.ToLocalTime();
                // First case: when the check holds for the full start and end values, only the
                // start date and start time are formatted.
                if(Registry.ReduceMethod(StartTime, EndTime))
                    return string.Format(ImageStream.ReduceMethod(8371), st.ToString(cultureInfo.DateTimeFormat.ShortDatePattern),
                        st.ToString(cultureInfo.DateTimeFormat.ShortTimePattern));
                // Second case: when the check holds for the date parts alone, one date is shown
                // with start and end times. Otherwise the last format receives both dates and both
                // times.
                if(Registry.ReduceMethod(StartTime.Date, EndTime.Date))
                    return string.Format(ImageStream.ReduceMethod(18397), st.ToString(cultureInfo.DateTimeFormat.ShortDatePattern),
                        st.ToString(cultureInfo.DateTimeFormat.ShortTimePattern),
                        et.ToString(cultureInfo.DateTimeFormat.ShortTimePattern));
                return string.Format(ImageStream.ReduceMethod(18424), st.ToString(cultureInfo.DateTimeFormat.ShortDatePattern),
                    st.ToString(cultureInfo.DateTimeFormat.ShortTimePattern), et.ToString(cultureInfo.DateTimeFormat.ShortDatePattern),
                    et.ToString(cultureInfo.DateTimeFormat.ShortTimePattern));
            }
        }


        #endregion
    }

    #region Extension Methods

    public static class ConditionSerializer {
        /// <summary>
        /// Returns only the flag from the three-argument overload; the status text is computed and
        /// then dropped.
        /// </summary>
        public static bool ReduceMethod(this ISessionSnapshot session) {
            bool hasInvalidChars;
            string status = UncheckGroup(session, out hasInvalidChars);
            return hasInvalidChars;
        }

        /// <summary>
        /// Returns only the status text; the flag is discarded.
        /// </summary>
        public static string UncheckGroup(this ISessionSnapshot session) {
            bool hasInvalidChars;
            return UncheckGroup(session, out hasInvalidChars);
        }

        /// <summary>
        /// Only the Pause and Remote states reach the hostname check. For example, a Remote session
        /// whose OriginalTarget parses to an empty hostname gives false and one text, while a
        /// non-empty hostname gives true and another text. Every other state gives false with a
        /// third text.
        /// </summary>
        public static string UncheckGroup(this ISessionSnapshot session, out bool hasInvalidChars) {
            if(session.State == SessionState.Pause || session.State == SessionState.Remote) {
                if (string.IsNullOrEmpty(AddressTuple.Parse(session.OriginalTarget).Hostname)) {
                    hasInvalidChars = false;
                    return ImageStream.ReduceMethod(18491);
                }
                hasInvalidChars = true;
                return ImageStream.ReduceMethod(18476);
            }
            hasInvalidChars = false;
            return ImageStream.ReduceMethod(18530);
        }
    }

    #endregion

    #region Helper Class

    /// <summary>
    /// Payload for XmlFileScope's SessionInvalidated event. Each BuilderLayout handler compares
    /// SessionDbID with its own session ID.
    /// </summary>
    public class DirectoryEventArgs : EventArgs {
        public DirectoryEventArgs() { }
        public int SessionDbID { get; set; }
    }

    #endregion
}
