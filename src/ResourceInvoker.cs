namespace IxdaRex
{
    /// <summary>
    /// Image render contract; TImage must implement TextFileTable, so every result can be saved to
    /// a stream.
    /// </summary>
    public interface ResourceInvoker<TImage> : BuilderFactory
        where TImage : TextFileTable
    {
        /// <summary>
        /// Async; the task yields one image for the request.
        /// </summary>
        System.Threading.Tasks.Task<TImage> CopyPciture(GroupFactory request);
    }
}
