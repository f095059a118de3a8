namespace IxdaRex
{
    /// <summary>
    /// A scripted page: UncheckGroup gives it a fresh script engine.
    /// </summary>
    public interface NetworkLoader
    {
        void UncheckGroup();
    }
}
