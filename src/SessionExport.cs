using System;
using Seldevel.Licensing;

namespace IxdaRex
{
    /// <summary>
    /// The part of a session a P++ file is saved from (QueueEventArgs.SavePP2): its samples in a
    /// time range, with the hosts and routes they refer to. The file format is not in this code, so
    /// HideChild cannot write it.
    /// </summary>
    public class SessionExport
    {
        public MenuList[] Samples { get; set; }

        public AssistantDictionary[] Hosts { get; set; }

        public PartitionEventArgs[] Routes { get; set; }

        public byte[] HideChild(ILicense license, string collectorID)
        {
            throw new NotSupportedException("P++ file format");
        }
    }
}
