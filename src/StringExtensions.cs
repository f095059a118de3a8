using System;

namespace IxdaRex
{
	public static class StringExtensions
	{
		/// <summary>
		/// Equal, ignoring case.
		/// </summary>
		public static bool Is(this string value, string other)
		{
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}
	}
}
