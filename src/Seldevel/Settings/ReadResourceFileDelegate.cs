namespace Seldevel.Settings
{
	/// <summary>
	/// Reads a resource file of the program by name; when required, a missing file is an error,
	/// else it gives null.
	/// </summary>
	public delegate string ReadResourceFileDelegate(string name, bool required);
}
