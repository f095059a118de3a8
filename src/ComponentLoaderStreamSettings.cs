namespace IxdaRex
{
	internal sealed class ComponentLoaderStreamSettings
	{
		internal static ActivatorEventArgs ClearTextFile(object currentWrapper)
		{
			return (ActivatorEventArgs)currentWrapper;
		}
	}
}
