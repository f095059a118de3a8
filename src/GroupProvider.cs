namespace IxdaRex
{
    /// <summary>
    /// A grid column's text alignment.
    /// </summary>
    public enum GroupProvider
    {
        currentWrapper,
        handlerInitialized,
        userDataInitialized
    }
}
