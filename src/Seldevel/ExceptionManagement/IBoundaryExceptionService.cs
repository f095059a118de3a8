/*
 * Exposes a single event, StrandedServerException, for subscribers to server exceptions.
 */
namespace Seldevel.ExceptionManagement
{
	using IxdaRex;

	public interface IBoundaryExceptionService
	{
		event QueueToken StrandedServerException;
	}

}
