using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxdaRex
{
    /// <summary>
    /// The root of an older .pws workspace file: its targets, read by WorkspaceState.FromPwsFile
    /// from the file's text wrapped in a PwsFile element.
    /// </summary>
    [XmlRoot("PwsFile")]
    public class PwsFile
    {
        [XmlElement("Target")]
        public List<LegacyTargetSettings> Targets { get; set; } = new List<LegacyTargetSettings>();
    }
}
