/*
 * Casts an object to a WPF CheckBox; incompatible types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex
{
	internal sealed class DeploymentService
	{
		internal static CheckBox ReduceMethod(object keywordsList)
		{
			return (CheckBox)keywordsList;
		}
	}
}
