using System;

namespace IxdaRex
{
	internal sealed class DatabaseType
	{
		/// <summary>
		/// Subclasses such as ArgumentNullException also match; anything else yields null.
		/// </summary>
		internal static ArgumentException ReduceMethod(object keywordsList)
		{
			return keywordsList as ArgumentException;
		}
	}
}
