namespace IxdaRex
{
    /// <summary>
    /// Handler that takes over an exception bundle from the cleanup service; the next bundle is
    /// handled when the returned task completes.
    /// </summary>
    public delegate System.Threading.Tasks.Task ContextDesigner(Seldevel.ExceptionManagement.ExceptionBundle exBundle);
}
