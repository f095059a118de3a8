/*
 * Exposes a single static ProjectScope field shared across the assembly.
 */
namespace IxdaRex
{
	internal sealed class PluginInfo
	{
		#region Static Storage Handlers
		internal static ProjectScope fontList;
		#endregion
	}
}
