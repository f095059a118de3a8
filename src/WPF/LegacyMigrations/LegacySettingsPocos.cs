/*
 * Plain property classes, one for each section of two older ini-style settings formats, nested in
 * one static container and grouped by regions named after those sections. Every section class
 * derives from DriveSet, directly or through UnknownSection; the nested MaskAssociation is the
 * only class that does not. Most values are nullable, so a property can hold "no value" apart from
 * false or zero, and the properties carry DisplayName, Obsolete, IconStream, StreamOptions or
 * OutlineQueue attributes. Workspace's ShouldImportWorkspace is the only logic; everything else
 * only holds data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IxdaRex;

namespace IxdaRex.WPF.LegacyMigrations
{
    public static class LegacySettingsPocos
    {
        #region helpers

        /// <summary>
        /// Its only constructor takes the section name, so there is no parameterless constructor
        /// and each subclass must pass a name to base, as TimeGraphIntervals does.
        /// </summary>
        public class UnknownSection : DriveSet
        {
            public UnknownSection(string sectionName)
            {
                SectionName = sectionName;
            }
            /// <summary>
            /// The setter is public, so the name given at construction can be replaced afterwards.
            /// </summary>
            public string SectionName { get; set; }
        }


        #region settings.ini

        #region (hidden)

        /// <summary>
        /// Items has no initializer, so it stays null until assigned, unlike the lists in Scripting
        /// and AlertTargets.
        /// </summary>
        public class History : DriveSet
        {
            [DisplayName("Target history list")]
            public List<string> Items { get; set; }
        }

        #endregion

        #region [PPB Position]

        /// <summary>
        /// The sizes are nullable ints, but Maximized is kept as a string rather than a bool, so
        /// its text is stored as read and never parsed here.
        /// </summary>
        public class Position : DriveSet
        {
            [IconStream]
            public int? Left { get; set; }
            [IconStream]
            public int? Top { get; set; }
            [IconStream]
            public int? Width { get; set; }
            [IconStream]
            public int? Height { get; set; }
            [IconStream]
            public string Maximized { get; set; }

            [IconStream]
            public int? RoutePanelHeight { get; set; }
            [IconStream]
            public int? ShowIntroScreen { get; set; }

            /// <summary>
            /// Obsolete with a message makes the compiler show that text as a warning wherever
            /// Columns is used in code.
            /// </summary>
            [Obsolete("Columns will need to be manually reconfigured in PP5")]
            [DisplayName("Visible columns and widths")]
            public string Columns { get; set; }

            [DisplayName("Show welcome screen options")]
            public int? SplashTimer { get; set; }

            [Obsolete("replaced with the new auto-saving features")]
            [DisplayName("Close targets when tab closed")]
            [IconStream]
            public bool? CloseTabsWithX { get; set; }

            [DisplayName("Minimize instead of close")]
            public bool? MinimizeInsteadOfClose { get; set; }
            [DisplayName("Put icon in tool tray")]
            public bool? UseToolTray { get; set; }
        }

        #endregion

        #region [PPB Internet]

        public class Internet : DriveSet
        {
            /// <summary>
            /// A null DateTime? means no date was set, which is different from DateTime.MinValue.
            /// </summary>
            [Obsolete]
            [IconStream]
            public DateTime? HideMaintReminder { get; set; }

            /// <summary>
            /// Listing several attributes inside one pair of brackets is the same as giving each
            /// its own brackets.
            /// </summary>
            [DisplayName("Do not check for updates"), IconStream, Obsolete]
            public bool? CheckForUpdates { get; set; }

            [Obsolete("Whois lookups are not yet supported in V5")]
            [DisplayName("Custom whois lookup server")]
            public string StandardWhoisHost { get; set; }

            [DisplayName("Custom Whois IP block lookup server"), Obsolete("Whois lookups are not yet supported in V5")]
            public string BlockIPWhoisHost { get; set; }

            [DisplayName("use proxy server for version checks"), Obsolete]
            public string ProxyServer { get; set; }

            [IconStream]
            public string ProxyPort { get; set; }

            [IconStream]
            public string ProxyUsername { get; set; }

            [IconStream]
            public string ProxyPassword { get; set; }
        }

        #endregion

        #region [ConfigName]

        /// <summary>
        /// Index is a plain int, so an unset index reads as 0 and cannot be told apart from an
        /// explicit 0.
        /// </summary>
        public class NamedConfiguration : DriveSet
        {
            public int Index { get; set; }

            [DisplayName("The configuration name")]
            public string Name { get; set; }

            [DisplayName("The configuration description")]
            public string Description { get; set; }


            #region style

            [DisplayName("Don't color HOP column by speed"), IconStream, Obsolete]
            public bool? ColorHops { get; set; }

            [Obsolete]
            [DisplayName("Don't color graph background"), IconStream]
            public bool? ColorGraphs { get; set; }

            [DisplayName("If custom bad/warning colors are set")]
            public int? BadSpeed { get; set; }

            [DisplayName("If custom bad/warning colors are set"), IconStream, Obsolete]
            public int? WarningSpeed { get; set; }

            [DisplayName("Don't draw X for current sample"), Obsolete, IconStream]
            public bool? GraphCurrentSample { get; set; }

            [DisplayName("Don't draw line for min/max range")]
            public bool? GraphMinMaxRange { get; set; }

            [DisplayName("Custom graph scale setting")]
            public int? GraphScale { get; set; }

            [DisplayName("Packet loss graph scale")]
            public int? PacketLossGraphScale { get; set; }

            [DisplayName("Don't graph jitter")]
            public bool? GraphJitter { get; set; }

            [DisplayName("Don't graph jitter")]
            public int? JitterScale { get; set; }

            [DisplayName("Jitter graph height")]
            public int? JitterGraphSize { get; set; }

            [DisplayName("Jitter \"target\" line")]
            public int? JitterTarget { get; set; }

            [DisplayName("Hide jitter graph if less than")]
            public int? MinGraphSizeForJitter { get; set; }

            #endregion

            [IconStream, Obsolete]
            public int? TimegraphTime { get; set; }

            /// <summary>
            /// SampleCount is kept as a string; StreamOptions is used here with a message and at
            /// AutoSaveData without one, so the attribute accepts both forms.
            /// </summary>
            [DisplayName("Focus period")]
            [StreamOptions("focus periods in PP5 are time based")]
            public string SampleCount { get; set; }

            #region routes

            /// <summary>
            /// OutlineQueue takes a string key; each use in this file gives a different one
            /// (route-masks, udp-fixed-port, auto-save-data, auto-save-image).
            /// </summary>
            [DisplayName("Route change exclusion masks"), Obsolete]
            [OutlineQueue("route-masks")]
            public string Exclusions { get; set; }

            #endregion

            #region Engine

            /// <summary>
            /// The property shares its name with the nested PacketType enum, and the type in the
            /// declaration still resolves to that enum. Null means no packet type is stored, and an
            /// enum can hold numbers outside its named members, so a cast from 3 yields a value
            /// that is none of them.
            /// </summary>
            [DisplayName("Engine packet type")]
            public PacketType? PacketType { get; set; }

            [DisplayName("Use WinPcap"), IconStream, Obsolete]
            public bool? UseWinPCap { get; set; }

            [DisplayName("TCP target port")]
            public int? TCPTargetPort { get; set; }

            [DisplayName("UDP target port")]
            public int? UDPTargetPort { get; set; }

            [DisplayName("UDP packet type")]
            public string UDPPacketType { get; set; }

            [DisplayName("UDP fixed port packets"), Obsolete]
            [OutlineQueue("udp-fixed-port")]
            public int? UDPPacketStyle { get; set; }

            [DisplayName("Time to wait for packet reply")]
            public int? TimeoutTime { get; set; }

            [DisplayName("Packet send delay")]
            public int? InterHopDelay { get; set; }

            [DisplayName("Packet size")]
            public int? PacketSize { get; set; }

            [DisplayName("IPv6-specific packet size"), Obsolete("Packet size is shared between packet types in V5. Create separate configurations for different packet sizes.")]
            public int? PacketSizeIPv6 { get; set; }

            [DisplayName("Don't fragment packets")]
            public bool? SetDontFragmentFlag { get; set; }

            /// <summary>
            /// byte? limits a stored value to 0 through 255, or null.
            /// </summary>
            [DisplayName("ToS/DCSP header byte")]
            public byte? ToSByte { get; set; }

            [Obsolete, IconStream]
            public bool? NonThreadedDNS { get; set; }

            [DisplayName("Trace specific hop only"), Obsolete]
            public int? StartingHop { get; set; }
            
            /// <summary>
            /// The three cargo properties go together: PacketCargoType is an int, while the string
            /// value and the file path are strings.
            /// </summary>
            [DisplayName("Packet string value (advanced cargo options)")]
            public string PacketCargoString { get; set; }

            [DisplayName("Advanced cargo options")]
            public int? PacketCargoType { get; set; }

            [DisplayName("packet cargo file (advanced cargo options)")]
            public string PacketCargoFile { get; set; }
            
            #endregion


            #region auto saving

            /// <summary>
            /// Only AutoSaveData carries StreamOptions without arguments; the interval and file
            /// name properties that follow carry IconStream.
            /// </summary>
            [StreamOptions, DisplayName("Auto-save data"), OutlineQueue("auto-save-data")]
            public bool? AutoSaveData { get; set; }

            [IconStream]
            public int? AutoSaveDataInterval { get; set; }

            [IconStream]
            public string AutoSaveDataFileName { get; set; }

            [Obsolete, OutlineQueue("auto-save-image"), DisplayName("Auto-save image")]
            public bool? AutoSaveImage { get; set; }

            [IconStream]
            public int? AutoSaveImageInterval { get; set; }

            [IconStream]
            public string AutoSaveImageFileName { get; set; }

            [IconStream]
            public string AutoSaveImageFileType { get; set; }
            #endregion

            [DisplayName("Max samples in memory"), Obsolete, IconStream]
            public int? MaxStoredSampleCount { get; set; }

            [IconStream, Obsolete, DisplayName("Max thread count")]
            public int? MaxThreadCount { get; set; }
        }

        #endregion
        #region [PPB Graph]

        public class Graph : DriveSet
        {
            [DisplayName("Show settings in columns/tabs")]
            public bool? ShowSettingsNameInDescription { get; set; }
            [DisplayName("Disable round trip row")]
            public bool? ShowRoundTripRow { get; set; }
        }

        #endregion

        #region [PPB Summary]

        public class Summary : DriveSet
        {
            [DisplayName("Auto show time graphs for targets added to summary screen")]
            public bool? AutoShowTimeGraphs { get; set; }
        }

        #endregion

        #region [PPB HTTPServer]

        /// <summary>
        /// Port is nullable, so an absent port stays null rather than defaulting to 0.
        /// </summary>
        public class HTTPServer : DriveSet
        {
            [DisplayName("Web server enabled")]
            public bool? Enabled { get; set; }

            [DisplayName("Web server port")]
            public int? Port { get; set; }

            [DisplayName("Web server authentication username")]
            public string UserName { get; set; }

            [DisplayName("Web server authentication password")]
            public string Password { get; set; }
        }

        #endregion

        #region [PPB EMail]

        public class EMail : DriveSet
        {
            [DisplayName("Return address")]
            public string ReturnAddress { get; set; }

            [DisplayName("SMTP server")]
            public string SMTPServer { get; set; }

            [DisplayName("SMTP port")]
            public int? SMTPPort { get; set; }

            [DisplayName("Use SMTP authentication")]
            public bool? AuthenticateSMTP { get; set; }

            [DisplayName("SMTP username")]
            public string SMTPUsername { get; set; }

            [DisplayName("SMTP password")]
            public string SMTPPassword { get; set; }

            [DisplayName("Use StartTLS")]
            public bool? UseSTARTTLSIfAvailable { get; set; }
        }

        #endregion

        #region [PPB Advanced]

        public class Advanced : DriveSet
        {
            [Obsolete, IconStream]
            public bool? MultiThreaded { get; set; }
        }

        #endregion

        #region [PPB Samples]

        public class Samples : DriveSet
        {
            [IconStream, Obsolete]
            public bool? PromptForSaveOnClose { get; set; }
        }

        #endregion

        #region [PPB Workspace]

        public class Workspace : DriveSet
        {
            [DisplayName("Save data along with workspace")]
            public bool? SaveDataWithWorkspace { get; set; }

            [DisplayName("Load last workspace on startup")]
            public bool? LoadOnStartup { get; set; }

            /// <summary>
            /// This path is the one ShouldImportWorkspace checks; it has no DisplayName, unlike the
            /// other Workspace settings.
            /// </summary>
            public string CurrentWorkspace { get; set; }

            [DisplayName("Auto save")]
            public bool? AutoSave { get; set; }

            [DisplayName("Auto save interval minutes")]
            public int? AutoSaveInterval { get; set; }

            /// <summary>
            /// The checks run left to right and stop at the first false one. LoadOnStartup == true
            /// is false for both null and false, and a null, empty or whitespace path is rejected
            /// before File.Exists touches the disk. File.Exists returns false rather than throwing
            /// for bad paths, and it is false for a folder. Examples: LoadOnStartup null gives
            /// false; true with "   " gives false; true with the path of an existing file gives
            /// true.
            /// </summary>
            public bool ShouldImportWorkspace() => LoadOnStartup == true && !string.IsNullOrWhiteSpace(CurrentWorkspace) && File.Exists(CurrentWorkspace);

            /// <summary>
            /// A plain bool, so false by default; ShouldImportWorkspace does not read it.
            /// </summary>
            public bool UnreadableFormat { get; set; }
        }

        #endregion

        #region (hidden)

        /// <summary>
        /// Passes its own class name through nameof, so SectionName starts as "TimeGraphIntervals"
        /// and stays in step if the class is renamed.
        /// </summary>
        public class TimeGraphIntervals : UnknownSection
        {
            public TimeGraphIntervals() : base(nameof(TimeGraphIntervals)) { }
        }

        #endregion

        #endregion


        #region standalone pingtool ini

        #region [HTTPServerMapping]

        /// <summary>
        /// Has no members of its own, so it holds only what DriveSet provides.
        /// </summary>
        public class HTTPServerMapping : DriveSet
        {
        }

        #endregion

        #region [Settings]

        public class Settings : DriveSet
        {
            /// <summary>
            /// Nullable, so a missing count reads as null, not 0.
            /// </summary>
            [IconStream]
            public int? ConfigCount { get; set; }
        }

        #endregion

        #region [Scripting]

        public class Scripting : DriveSet
        {
            /// <summary>
            /// Static, so it belongs to the type and is not stored per instance; readonly fixes
            /// only the array reference, and its five entries can still be overwritten.
            /// </summary>
            public static readonly string[] IgnoreWhitelist = { "Windows Update", "Notify - InitialSetup", "Notify - RequestSupport", "VoIP HTML Example", "Minimal HTML" };
            /// <summary>
            /// Both lists start empty, so they are not null after construction unless a setter
            /// assigns null.
            /// </summary>
            public List<string> EnabledScripts { get; set; } = new List<string>();
            public List<string> DisabledScripts { get; set; } = new List<string>();
        }

        #endregion

        #region [AlertTargets]

        public class AlertTargets : DriveSet
        {
            /// <summary>
            /// Starts as an empty list, so code can add to it without a null check unless null is
            /// assigned later.
            /// </summary>
            public List<MaskAssociation> MaskAssociations { get; set; } = new List<MaskAssociation>();

            /// <summary>
            /// Not a DriveSet, so it is only a nested record inside AlertTargets; AlertNumbers has
            /// no initializer and stays null until set.
            /// </summary>
            public class MaskAssociation
            {
                public string Mask { get; set; }
                public List<int> AlertNumbers { get; set; }
            }
        }

        #endregion

        #endregion

        #endregion

        #region PacketType
        /// <summary>
        /// Explicit values fix the numbers at 0, 1 and 2, so the stored integers map to the same
        /// members even if the members are reordered.
        /// </summary>
        public enum PacketType
        {
            ptRawSockets = 0,
            ptUDP = 1,
            ptTCP = 2
        }
        #endregion
    }
}
