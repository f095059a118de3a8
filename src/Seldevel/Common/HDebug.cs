using System.Globalization;

namespace Seldevel.Common
{
	/// <summary>
	/// Accessor of hidden strings. Their text is not in this tree: each number gives an opaque token of its own.
	/// </summary>
	internal static class HDebug
	{
		internal static class ReferenceKey
		{
			internal static string ReadyOnly(int id)
			{
				return "h" + id.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
