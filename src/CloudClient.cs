namespace IxdaRex
{
    using System;

    public class StubOptions { public bool Success { get; set; } public string ErrorMessage { get; set; } public bool ClientDeleted { get; set; } }
    /// <summary>
    /// The message always starts with the fixed prefix followed by the given name, so a null name
    /// yields only the prefix.
    /// </summary>
    public class SolutionStack : System.Exception { public SolutionStack(string p) : base("PluginClient already exists for name: " + p) { } }
    public class ClientSite { public string Name { get; set; } public long ID { get; set; } public string UniqueID { get; set; } public bool IsOnline { get; set; } public string SecurityKey { get; set; } /// <summary>Returns a shallow copy of this instance.</summary>
		/// <summary>
		/// MemberwiseClone copies each field as is, so the copy shares string references with the
		/// original; edits to the copy never reach the original's fields.
		/// </summary>
		public ClientSite Clone() { return (ClientSite)MemberwiseClone(); }
    }
    /// <summary>
    /// The Reason is fixed at construction; LastMessageID stays settable and stays null unless a
    /// caller assigns it.
    /// </summary>
    public class FormLayout : System.Exception { public FormLayout(MagHubShared.StreamConnectionResult reason, string message) : base(message) { Reason = reason; } public MagHubShared.StreamConnectionResult Reason { get; private set; } public string DisplayMessage { get { return Message; } }
		public long? LastMessageID { get; set; } }
}
