using System.Collections.Generic;

namespace Seldevel.Model
{
	/// <summary>
	/// What a summary holds, without its events.
	/// </summary>
	public interface ISummaryDetails
	{
		string UniqueID { get; }
		string Name { get; }
		bool IsAllTargets { get; }
		IEnumerable<ISummaryHost> Hosts { get; }
	}
}
