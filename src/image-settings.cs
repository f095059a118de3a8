namespace IxdaRex
{
    /// <summary>
    /// Callback raised when a download has ended.
    /// </summary>
    public delegate void ImageSettings();
}
