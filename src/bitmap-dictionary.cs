namespace IxdaRex
{
    /// <summary>
    /// Callback receiving the message a batch job ends with.
    /// </summary>
    public delegate void BitmapDictionary(string message);
}
