/*
 * Casts an object to a docking ToolWindow; other types throw InvalidCastException.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
	internal sealed class DomainQueue
	{
		internal static ToolWindow ReduceMethod(object keywordsList)
		{
			return (ToolWindow)keywordsList;
		}
	}
}
