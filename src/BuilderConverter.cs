namespace IxdaRex
{
	/// <summary>
	/// A device of the discovery table was added or changed.
	/// </summary>
	public delegate void BuilderConverter(ContextEventArgs e);
}
