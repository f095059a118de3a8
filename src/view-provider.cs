namespace IxdaRex
{
    /// <summary>
    /// Callback receiving the path of the exception log once the log file is open.
    /// </summary>
    public delegate void ViewProvider(string path);
}
