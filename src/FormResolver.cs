namespace IxdaRex
{
    /// <summary>
    /// Sync status shown to the user; each member's Display name is its label, in order Not
    /// Enabled, Connecting, Syncing Data, Connected.
    /// </summary>
    public enum FormResolver
    {
        /// <summary>
        /// The Display attribute supplies the visible text, so renaming a member does not change
        /// what the user sees, but reordering members changes their numeric values.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Not Enabled")]
        currentWrapper,
        [System.ComponentModel.DataAnnotations.Display(Name = "Connecting")]
        handlerInitialized,
        [System.ComponentModel.DataAnnotations.Display(Name = "Syncing Data")]
        userDataInitialized,
        [System.ComponentModel.DataAnnotations.Display(Name = "Connected")]
        node
    }
}
