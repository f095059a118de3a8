using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// A host's alert flag changed.
    /// </summary>
    public delegate void DriveProvider(IHostHasAlertChangedArgs args);
}
