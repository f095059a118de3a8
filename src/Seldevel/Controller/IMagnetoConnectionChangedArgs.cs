/*
 * Reports whether the Magneto connection is now up or down.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface IMagnetoConnectionChangedArgs
	{
		[Member ( 1 )]
		bool Connected { get; set; }
	}

}
