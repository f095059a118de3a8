using System;

namespace IxdaRex
{
	/// <summary>
	/// Returns true when two Guid values hold identical 128-bit contents.
	/// </summary>
	internal sealed class DatabaseToken
	{
		internal static bool ReduceMethod(Guid keywordsList, Guid pathHandle)
		{
			return keywordsList == pathHandle;
		}
	}
}
