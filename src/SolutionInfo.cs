using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// The data of one trace file as ComponentQueue reads it: its hosts with their target, and its
    /// routes, sample sets and comments. A squad reads a file into one and hands it to the
    /// collector that shows the session (ConditionAttribute.TakeOver).
    /// </summary>
    public class SolutionInfo
    {
        public Hosts Hosts { get; } = new Hosts();

        public TreeNodeStream Entities { get; } = new TreeNodeStream();

        /// <summary>
        /// The target host, null until the file's target is set.
        /// </summary>
        public AssistantDictionary DisposeBitmap => Hosts.TargetHost;

        /// <summary>
        /// True where the data may not be added to; a dataset read from a file never is.
        /// </summary>
        public bool ChangeBookmark { get; }
    }
}
