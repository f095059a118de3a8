using System.ComponentModel.DataAnnotations;

namespace IxdaRex
{
    /// <summary>
    /// Connection states in progression order with implicit values 0 to 3, then the state of a
    /// link that was lost. The Display names are the text users see.
    /// </summary>
    public enum PathScope
    {
        [Display(Name = "Not Enabled")]
        keywordsList,
        [Display(Name = "Connecting")]
        pathHandle,
        [Display(Name = "Syncing Data")]
        userData,
        [Display(Name = "Connected")]
        versionLength,
        [Display(Name = "Disconnected")]
        Disconnected
    }
}
