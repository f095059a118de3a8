using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>
	/// One element handed to a scripted statistic (AssistantSite.UpdateMemory): its stat definitions
	/// and the value of each.
	/// </summary>
	public interface ControlToken
	{
		ActivityDictionary StatDefs { get; }

		object this[IHostStatDef statDef] { get; }
	}
}
