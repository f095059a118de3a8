namespace IxdaRex
{
    /// <summary>
    /// Names of the stats the grid columns ask for (MethodStack.StatsNeeded); the core ones are
    /// those of ActivityDictionary.
    /// </summary>
    public static class StatNames
    {
        public const string HasAlert = ActivityDictionary.keywordsList;
        public const string CollectorStatus = ActivityDictionary.versionLength;
        public const string LostPacketCount = ActivityDictionary.dataID;
        public const string AllPackets = ActivityDictionary.previousAddress;
        public const string Hop = ActivityDictionary.fontList;
        public const string CurrentElapsed = "CurrentElapsed";
        public const string HasTimegraph = "HasTimegraph";
    }
}
