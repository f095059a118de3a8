using System.Collections.Generic;
using System.ComponentModel;
using IxdaRex;

namespace IxdaRex.WPF.LegacyMigrations
{
    /// <summary>
    /// Property classes that mirror the sections of the legacy alerts ini file: one numbered section
    /// per alert, and one section per event of an alert. The migration maps them onto the alerts
    /// and actions of Seldevel.Alerts.
    /// </summary>
    public static class LegacyAlertSettings
    {
        #region alerts

        /// <summary>
        /// An alert section; Number is the section name, by which targets and masks refer to it.
        /// </summary>
        public class Alert : DriveSet
        {
            public int Number { get; set; }

            public string Name { get; set; }

            public string ConditionType { get; set; }

            /// <summary>
            /// Masks of the AlertTargets section whose alert numbers name this alert.
            /// </summary>
            public List<string> GlobalMaskAssociations { get; set; } = new List<string>();
        }

        /// <summary>
        /// "BadTraceCount of the last TraceCount samples exceed AlertSpeed ms", with its events.
        /// </summary>
        public class AlertWithLatencyCondition : Alert
        {
            public int TraceCount { get; set; }

            public int BadTraceCount { get; set; }

            public int AlertSpeed { get; set; }

            public int EventCount { get; set; }

            public List<AlertEvent> Events { get; set; } = new List<AlertEvent>();
        }

        /// <summary>
        /// An alert whose condition has no counterpart; it is listed but not migrated.
        /// </summary>
        public class AlertWithUnsupportedCondition : Alert
        {
        }

        #endregion

        #region events

        /// <summary>
        /// Numeric values match those stored in the legacy ini.
        /// </summary>
        public enum NotificationType
        {
            ntNotifyEachBad = 0,
            ntNotifyFirstEvent = 1,
            ntNotifyWhenGood = 2,
            ntNotifyEachGood = 3
        }

        /// <summary>
        /// The kinds of event an alert could run; the description is the name the legacy file
        /// stores. Unsupported, the default, stands for any other name.
        /// </summary>
        public enum EventType
        {
            Unsupported = 0,
            [Description("Add time graph comment")]
            AddTimeGraphComment,
            [Description("Add to summary")]
            AddToSummary,
            [Description("Remove from summary")]
            RemoveFromSummary,
            [Description("Launch executable")]
            LaunchExecutable,
            [Description("Log to file")]
            LogToFile,
            [Description("Play sound")]
            PlaySound,
            [Description("REST call")]
            RestCall,
            [Description("Send e-mail")]
            SendEmail,
            [Description("Tray notification")]
            TrayNotification
        }

        public abstract class AlertEvent : DriveSet
        {
            /// <summary>
            /// The event type as the legacy file names it.
            /// </summary>
            public string EventTypeName { get; set; }

            public EventType EventType { get; set; }
        }

        /// <summary>
        /// An event that becomes an alert action.
        /// </summary>
        public abstract class EventSupported : AlertEvent
        {
            public NotificationType NotificationType { get; set; }
        }

        /// <summary>
        /// An event kind that the new release no longer has.
        /// </summary>
        public class EventUnsupported : AlertEvent
        {
        }

        /// <summary>
        /// An event kind that the new release has in another form, which the migration does not
        /// make; MigrationLink explains how to set it up again.
        /// </summary>
        public abstract class EventNotMigrated : AlertEvent
        {
            public string MigrationLink { get; set; }
        }

        public class EventTimegraphComment : EventNotMigrated
        {
        }

        public class EventSummaryAdd : EventNotMigrated
        {
        }

        public class EventSummaryRemove : EventNotMigrated
        {
        }

        public class EventLaunchExecutable : EventNotMigrated
        {
        }

        public class EventLogToFile : EventSupported
        {
            public string LogFileNameMask { get; set; }
        }

        public class EventPlaySound : EventSupported
        {
            public string SoundFile { get; set; }
        }

        public class EventRestCall : EventSupported
        {
            public string RESTAddress { get; set; }

            public string RESTMethod { get; set; }

            public string RESTBody { get; set; }

            public double RESTRetryTime { get; set; }

            public bool DiscardDuplicateFailures { get; set; }
        }

        public class EventSendEmail : EventSupported
        {
            public string EMailAddress { get; set; }

            public string EMailSubject { get; set; }

            public string EMailBody { get; set; }

            public string EMailHTML { get; set; }
        }

        public class EventTrayNotification : EventSupported
        {
            public bool ChangeTray { get; set; }

            public bool TrayPopup { get; set; }

            public string PopupText { get; set; }
        }

        #endregion
    }
}
