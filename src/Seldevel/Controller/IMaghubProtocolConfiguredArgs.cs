/*
 * Reports a MagHub protocol configuration, flagging whether Magneto configured itself.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface IMaghubProtocolConfiguredArgs
	{
		[Member ( 1 )]
		bool SelfConfiguredMagneto { get; set; }
	}

}
