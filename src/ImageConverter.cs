namespace IxdaRex
{
    /// <summary>
    /// Debug trace: a line for the debugger's output, such as a worker saying it has started.
    /// </summary>
    internal static class ImageConverter
    {
        internal static void ReduceMethod(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
