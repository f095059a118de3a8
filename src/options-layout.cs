namespace IxdaRex
{
    /// <summary>
    /// Callback receiving a batch job's new status text.
    /// </summary>
    public delegate void OptionsLayout(string message);
}
