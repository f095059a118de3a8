namespace ScriptBindings
{
    /// <summary>
    /// The script binding for the licence. The configuration window hands this type to its page's script
    /// engine (ProcessProvider), which lets the page's scripts reach the types of its assembly; nothing
    /// in the program calls a member of it.
    /// </summary>
    public static class LicenseApi
    {
    }
}
