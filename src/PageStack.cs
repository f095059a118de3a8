/*
 * Exposes a single static ProcessType field shared across the assembly.
 */
using System.Collections.Concurrent;

namespace IxdaRex
{
	internal sealed class PageStack
	{
		#region Static Storage Handlers
		internal static ProcessType fontList;
		#endregion
	}
}
