namespace IxdaRex
{
    /// <summary>
    /// Three members with implicit values 0 to 2.
    /// </summary>
    public enum ReferenceEditor
    {
        keywordsList,
        pathHandle,
        userData,
        // The third mode of a hub configuration link, as EditorInvoker tests it.
        Start = userData
    }
}
