using System;
using Seldevel.Licensing;

namespace IxdaRex
{
    /// <summary>
    /// The part of a session a P++ file is saved from (QueueEventArgs.SavePP2): its samples in a
    /// time range, with the hosts and routes they refer to, and the collector that holds them.
    /// </summary>
    public class SessionExport
    {
        public MenuList[] Samples { get; set; }

        public AssistantDictionary[] Hosts { get; set; }

        public PartitionEventArgs[] Routes { get; set; }

        /// <summary>The collector the samples are written from.</summary>
        public ConditionAttribute Collector { get; set; }

        /// <summary>The range in ticks; null for the whole session.</summary>
        public AddinFactory Range { get; set; }

        /// <summary>
        /// The P++ file of the range, written by FormLoader. As for an e-mail attachment, the
        /// machine goes into the file only in Free mode.
        /// </summary>
        public byte[] HideChild(ILicense license, string collectorID)
        {
            var machineInfo = license != null && license.IsFreeMode() ? license.MachineID : string.Empty;
            using (var stream = new System.IO.MemoryStream())
            {
                FormLoader.ReduceMethod(Collector, stream, machineInfo, OptionsCollection.keywordsList, Environment.OSVersion.VersionString, QueueEventArgs.Build.ToString(), -1, Range).Wait();
                return stream.ToArray();
            }
        }
    }
}
