namespace Seldevel.Utils
{
	/// <summary>
	/// An ID shown as one value, not walked into, in template variable lists.
	/// </summary>
	public struct Guid
	{
		public System.Guid Value { get; set; }

		public override string ToString() => Value.ToString();
	}
}
