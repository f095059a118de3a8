namespace IxdaRex
{
    /// <summary>
    /// A window that its view model can close (the alerts manager, the e-mail template editor,
    /// the session browser).
    /// </summary>
    public interface DriveContext
    {
        void ReduceMethod();
    }
}
