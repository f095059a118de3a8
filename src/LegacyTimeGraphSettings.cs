using System.Xml.Serialization;

namespace IxdaRex
{
    /// <summary>
    /// One time graph of a target as stored in the older XML format: the host it shows.
    /// </summary>
    public class LegacyTimeGraphSettings
    {
        [XmlAttribute("HostID")]
        public string HostID { get; set; }
    }
}
