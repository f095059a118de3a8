using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// A resource about to be expanded: its file (keywordsList), its position map (acy) and the
    /// script generated from it (pathHandle).
    /// </summary>
    public class TreeNodeEventArgs : EventArgs
    {
        public string keywordsList;
        public List<ViewCollection> acy;
        public string pathHandle;
    }
}
