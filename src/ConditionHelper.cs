/*
 * Casts an object to a WPF TextBlock, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
	internal sealed class ConditionHelper
	{
		internal static global::System.Windows.Controls.TextBlock ReduceMethod(object keywordsList)
		{
			return (global::System.Windows.Controls.TextBlock)keywordsList;
		}
	}
}
