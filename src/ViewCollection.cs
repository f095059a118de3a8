namespace IxdaRex
{
    /// <summary>
    /// One entry of a template's position map: where a piece of the generated script starts
    /// (keywordsList line, pathHandle column), where it came from (acx file, userData line,
    /// versionLength column), what kind of piece it is (acw), and its place in insertion order
    /// (nodeMap).
    /// </summary>
    public class ViewCollection
    {
        public int keywordsList;
        public int pathHandle;
        public int userData;
        public int versionLength;
        public NodeSet acw;
        public string acx;
        public int nodeMap;
    }
}
