/*
 * Describes one legacy target in the form XmlSerializer reads and writes. Each scalar setting maps
 * to an XML attribute of the stated name, and the time graphs sit in a nested TimeGraphs element
 * that holds TimeGraph items. Apart from GetTargetId, which turns UniqueID into an id string, the
 * type only holds data. Addresses, trace settings, alerts and the workspace data file path are
 * kept as raw values, with no checks or parsing here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxdaRex
{
    public class LegacyTargetSettings
    {
        private string targetName;
        [XmlAttribute("TargetName")]
        public string TargetName
        {
            get
            {
                return targetName;
            }

            set
            {
                targetName = value;
            }
        }

        private string ip;
        [XmlAttribute("IP")]
        public string IP
        {
            get
            {
                return ip;
            }

            set
            {
                ip = value;
            }
        }

        private string dns;
        [XmlAttribute("DNS")]
        public string Dns
        {
            get
            {
                return dns;
            }

            set
            {
                dns = value;
            }
        }

        /// <summary>
        /// If the TraceCount attribute is missing, the value stays 0; if it is present but does not
        /// parse as an integer, XmlSerializer throws during deserialization.
        /// </summary>
        private int traceCount;
        [XmlAttribute("TraceCount")]
        public int TraceCount
        {
            get
            {
                return traceCount;
            }

            set
            {
                traceCount = value;
            }
        }

        /// <summary>
        /// FocusPeriod is kept as text, and nothing in this type parses it into a time value.
        /// </summary>
        private string focusPeriod;
        [XmlAttribute("FocusPeriod")]
        public string FocusPeriod
        {
            get
            {
                return focusPeriod;
            }

            set
            {
                focusPeriod = value;
            }
        }

        /// <summary>
        /// TraceInterval follows the same rules as TraceCount: it is 0 when the attribute is
        /// absent, and a non-integer value makes deserialization throw.
        /// </summary>
        private int traceInterval;
        [XmlAttribute("TraceInterval")]
        public int TraceInterval
        {
            get
            {
                return traceInterval;
            }

            set
            {
                traceInterval = value;
            }
        }

        private string uniqueSaveName;
        [XmlAttribute("UniqueSaveName")]
        public string UniqueSaveName
        {
            get
            {
                return uniqueSaveName;
            }

            set
            {
                uniqueSaveName = value;
            }
        }

        private string config;
        [XmlAttribute("Config")]
        public string Config
        {
            get
            {
                return config;
            }

            set
            {
                config = value;
            }
        }

        private string uniqueId;
        [XmlAttribute("UniqueID")]
        public string UniqueID
        {
            get
            {
                return uniqueId;
            }

            set
            {
                uniqueId = value;
            }
        }

        /// <summary>
        /// IsVisible has no XmlAttribute, so XmlSerializer writes and reads it as a child element
        /// named IsVisible rather than as an attribute.
        /// </summary>
        private bool isVisible;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            set
            {
                isVisible = value;
            }
        }

        /// <summary>
        /// TargetPaused reads as false when the attribute is absent.
        /// </summary>
        private bool targetPaused;
        [XmlAttribute("TargetPaused")]
        public bool TargetPaused
        {
            get
            {
                return targetPaused;
            }

            set
            {
                targetPaused = value;
            }
        }

        private string workspaceDataFile;
        [XmlAttribute("WorkspaceDataFile")]
        public string WorkspaceDataFile
        {
            get
            {
                return workspaceDataFile;
            }

            set
            {
                workspaceDataFile = value;
            }
        }

        private string targetSpecificAlerts;
        [XmlAttribute("TargetSpecificAlerts")]
        public string TargetSpecificAlerts
        {
            get
            {
                return targetSpecificAlerts;
            }

            set
            {
                targetSpecificAlerts = value;
            }
        }

        /// <summary>
        /// This field has no initializer, so TimeGraphs is null when the TimeGraphs element is
        /// missing or when the object is built in code without setting it. Readers must allow for
        /// null.
        /// </summary>
        private List<LegacyTimeGraphSettings> timeGraphs;
        [XmlArray("TimeGraphs")]
        [XmlArrayItem("TimeGraph")]
        public List<LegacyTimeGraphSettings> TimeGraphs
        {
            get
            {
                return timeGraphs;
            }

            set
            {
                timeGraphs = value;
            }
        }

        /// <summary>
        /// Derives the identifier from UniqueID through ActivityConverter.ClearOutline and returns it
        /// as a string.
        /// </summary>
        public string GetTargetId()
        {
            return ActivityConverter.ClearOutline(UniqueID).ToString();
        }
    }
}
