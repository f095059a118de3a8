namespace IxdaRex
{
	/// <summary>
	/// The grids a column belongs to, as flags: pathHandle a target's hop grid, userData a
	/// summary's grid; both combine as 3, and keywordsList (0) means neither.
	/// </summary>
	[System.Flags]
	public enum ConnectionSet
	{
		keywordsList = 0,
		pathHandle = 1,
		userData = 2,
	}
}
