/*
 * Reports a Magneto client connection change as an int state code.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface IMagnetoClientConnectionChangedArgs
	{
		[Member ( 1 )]
		int State { get; set; }
	}

}
