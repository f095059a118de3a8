using Remoting;
using System;

namespace Seldevel.Model
{
	/// <summary>
	/// The statistics of one host over a time range, one value per host stat definition.
	/// </summary>
	[Contract(1)]
	public interface IRouteHostStat
	{
		[Member(1)]
		int HostID { get; set; }
		[Member(2)]
		DateTime RangeStart { get; set; }
		[Member(3)]
		DateTime RangeEnd { get; set; }
		/// <summary>The values, packed for the remoting link.</summary>
		[Member(4)]
		byte[] StatValues { get; set; }
		T GetValue<T>(IHostStatDef columnType, T defaultValue = default);
		void SetValue(IHostStatDef columnType, object value);
		object this[IHostStatDef columnType] { get; set; }
		/// <summary>The definitions of the values, set by IRouteHostStats.SetStatDefs.</summary>
		IxdaRex.ActivityDictionary StatDefs { get; set; }
		/// <summary>Sets every value back to its default.</summary>
		void ClearStats();
		/// <summary>A copy of the values.</summary>
		IRouteHostStat DeleteAddin();
	}
}
