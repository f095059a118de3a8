namespace IxdaRex
{
	internal sealed class ClientHelper
	{
		internal static System.Collections.ObjectModel.ObservableCollection<ActionDesigner> Value;
	}
}
