using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// A workspace of the earlier version: its targets, read from the workspace file's text.
    /// </summary>
    public class TreeNodeType
    {
        public IEnumerable<DialogSet> Targets { get; set; } = new List<DialogSet>();

        /// <summary>
        /// The earlier version's workspace format is not in this code (its header is a hidden
        /// string), so no workspace text can be read: the migration then marks the workspace
        /// unreadable and does not offer it.
        /// </summary>
        public static TreeNodeType ReduceMethod(string text)
        {
            throw new NotSupportedException("The earlier version's workspace format can't be read.");
        }
    }
}
