namespace IxdaRex
{
	/// <summary>
	/// Text for a row, given the sender and the row.
	/// </summary>
	public delegate string RowTextProvider(BookmarkOptions sender, ProjectSet row);
}
