/*
 * Keeps the program's saved options as properties, each tagged with a SerializableSetting
 * attribute that mostly carries an initial value as a string. ReduceMethod binds a SettingsFile
 * named IxdaRexOptions.xml to this object and loads it, and UncheckGroup saves through that same
 * store. ReduceMethod must run before UncheckGroup, because settingsFile stays null until then.
 * The constructor fills in values that cannot come from the attributes: a path found at run time
 * and two dates tied to the current time.
 */
using System;
using System.Collections.Generic;

using Seldevel.Common;

using IxdaRex.WPF;

namespace IxdaRex
{
    public class DriveEditor : SerializableSettings
    {
        public DriveEditor() : base("Options...")
        {
            // The import folder starts at the user's Personal (Documents) folder, because a
            // per-user path cannot be a fixed attribute string.
            PP2ImportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The two dates carry bare attributes with no initial string, so the constructor sets
            // them to one year before now instead.
            LastVersionCheckDate = DateTime.Now.AddYears(-1);
            DelayVersionNotificationTill = DateTime.Now.AddYears(-1);
        }

        public void ReduceMethod()
        {
            // The store is created and loaded in one step, so values read from the file may
            // replace those set in the constructor.
            settingsFile = new SettingsFile(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.keywordsList), "IxdaRexOptions.xml", this);
            settingsFile.Load();
        }

        string pp2ImportDirectory;
        [SerializableSetting("")]
        public string PP2ImportDirectory
        {
            get { return pp2ImportDirectory; }
            set { pp2ImportDirectory = value; }
        }

        List<string> targetHistory;
        /// <summary>
        /// The starting history is one comma-separated string of hosts, some prefixed with ipv4: or
        /// ipv6:. ReferenceList shows this list in order, and its UpdateMemory puts the newest
        /// entry at index 0.
        /// </summary>
        [SerializableSetting("www.trace-target.example,www.akamai.com,www.twitter.com,www.google.com,ipv6:www.google.com,ipv4:www.google.com,203.0.113.119")] 
        public List<string> TargetHistory
        {
            get { return targetHistory; }
            set { targetHistory = value; }
        }

        string shareHistory;
        [SerializableSetting("")]
        public string ShareHistory
        {
            get { return shareHistory; }
            set { shareHistory = value; }
        }

        bool debugMode;
        [SerializableSetting("false")]
        public bool DebugMode
        {
            get { return debugMode; }
            set { debugMode = value; }
        }

        float splitterBarLocation;
        [SerializableSetting("-1")]
        public float SplitterBarLocation
        {
            get { return splitterBarLocation; }
            set { splitterBarLocation = value; }
        }

        string mainWindowPlacement;
        [SerializableSetting("")]
        public string MainWindowPlacement
        {
            get { return mainWindowPlacement; }
            set { mainWindowPlacement = value; }
        }

        TimeSpan defaultTraceInterval;
        /// <summary>
        /// TimeSpan strings here use d:hh:mm:ss.fffffff, so this reads as 0 days, 0 hours, 0
        /// minutes and 2.5 seconds.
        /// </summary>
        [SerializableSetting("0:00:00:02.5000000")]
        public TimeSpan DefaultTraceInterval
        {
            get { return defaultTraceInterval; }
            set { defaultTraceInterval = value; }
        }

        string defaultTargetColumnState;
        [SerializableSetting("")]
        public string DefaultTargetColumnState
        {
            get { return defaultTargetColumnState; }
            set { defaultTargetColumnState = value; }
        }

        string defaultSummaryColumnState;
        [SerializableSetting("")]
        public string DefaultSummaryColumnState
        {
            get { return defaultSummaryColumnState; }
            set { defaultSummaryColumnState = value; }
        }

        TimeSpan defaultTimegraphTime;
        /// <summary>
        /// Same format: ten minutes.
        /// </summary>
        [SerializableSetting("0:00:10:00.0000000")]
        public TimeSpan DefaultTimegraphTime
        {
            get { return defaultTimegraphTime; }
            set { defaultTimegraphTime = value; }
        }

        TimeSpan defaultTimegraphFocus;
        /// <summary>
        /// Also ten minutes, the same as DefaultTimegraphTime.
        /// </summary>
        [SerializableSetting("0:00:10:00.0000000")]
        public TimeSpan DefaultTimegraphFocus
        {
            get { return defaultTimegraphFocus; }
            set { defaultTimegraphFocus = value; }
        }

        string supportTicketEmail;
        [SerializableSetting("")]
        public string SupportTicketEmail
        {
            get { return supportTicketEmail; }
            set { supportTicketEmail = value; }
        }

        string supportTicketName;
        [SerializableSetting("")]
        public string SupportTicketName
        {
            get { return supportTicketName; }
            set { supportTicketName = value; }
        }

        bool supportTicketSendImage;
        [SerializableSetting("true")]
        public bool SupportTicketSendImage
        {
            get { return supportTicketSendImage; }
            set { supportTicketSendImage = value; }
        }

        string lastCheckedVersionNumber;
        [SerializableSetting("")]
        public string LastCheckedVersionNumber
        {
            get { return lastCheckedVersionNumber; }
            set { lastCheckedVersionNumber = value; }
        }

        DateTime lastVersionCheckDate;
        [SerializableSetting]
        public DateTime LastVersionCheckDate
        {
            get { return lastVersionCheckDate; }
            set { lastVersionCheckDate = value; }
        }

        NotifyVersionMethod notifyVersionMethod;
        /// <summary>
        /// The initial string is the number 0, which for an enum is the member whose value is 0.
        /// </summary>
        [SerializableSetting("0")]
        public NotifyVersionMethod NotifyVersionMethod
        {
            get { return notifyVersionMethod; }
            set { notifyVersionMethod = value; }
        }

        DateTime delayVersionNotificationTill;
        /// <summary>
        /// No initial string; the constructor sets this to one year before now, as with
        /// LastVersionCheckDate.
        /// </summary>
        [SerializableSetting]
        public DateTime DelayVersionNotificationTill
        {
            get { return delayVersionNotificationTill; }
            set { delayVersionNotificationTill = value; }
        }

        string lastVersioncheckResults;
        [SerializableSetting("")]
        public string LastVersioncheckResults
        {
            get { return lastVersioncheckResults; }
            set { lastVersioncheckResults = value; }
        }

        bool hasPromptedLegacyMigration;
        [SerializableSetting("false")]
        public bool HasPromptedLegacyMigration
        {
            get { return hasPromptedLegacyMigration; }
            set { hasPromptedLegacyMigration = value; }
        }

        /// <summary>
        /// Null until ReduceMethod runs; calling UncheckGroup before that throws
        /// NullReferenceException.
        /// </summary>
        SettingsFile settingsFile;
        public void UncheckGroup()
        {
            // ReferenceList calls this after each change to TargetHistory, so history edits are
            // written through this store.
            settingsFile.Save();
        }
    }
}
