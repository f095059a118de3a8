/*
 * Wraps the status from opening a squad in a single-member contract.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[
		Contract ( 1 )
	]
	public interface IOpenSquadResult
	{
		[Member ( 1 )]
		OpenSquadResultStatus Status { get; set; }
	}
}
