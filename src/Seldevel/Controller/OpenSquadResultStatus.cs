/*
 * Outcomes of OpenSquad; Success is zero and so the default.
 */
namespace Seldevel.Controller
{
	public enum OpenSquadResultStatus : int
	{
		Success,
		SquadNotFound,
		AlreadyOpen,
	}
}
