/*
 * Declares exception callback delegates, one of which also carries a collector ID, and static
 * slots that each hold one exception callback.
 */
namespace IxdaRex
{
	public delegate void ExceptionHandler(System.Exception e);

	public delegate void CollectorErrorHandler(System.Exception exception, string collectorID);

	internal sealed class ContextResolver
	{
		internal static ExceptionHandler Value;
	}

	internal sealed class MemoryType
	{
		internal static System.Action<System.Exception> Value;
	}
}
