namespace IxdaRex
{
    /// <summary>
    /// The platform a session file was written on (the "platform" key of its metadata).
    /// </summary>
    public enum OptionsCollection
    {
        keywordsList = 0,
    }
}
