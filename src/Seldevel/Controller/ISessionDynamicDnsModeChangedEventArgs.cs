/*
 * Reports a session's dynamic DNS mode change with old and new modes.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface ISessionDynamicDnsModeChangedEventArgs
	{
		[Member ( 1 )]
		DynamicDnsMode OldMode { get; set; }

		[Member ( 2 )]
		DynamicDnsMode NewMode { get; set; }
	}
}
