namespace IxdaRex
{
	internal sealed class DeploymentContext
	{
		internal static AddinFactory Value;
	}
}
