using System;

namespace Seldevel.Model
{
	/// <summary>
	/// The statistics of one host over a time range, one value per host stat definition.
	/// </summary>
	public interface IRouteHostStat
	{
		int HostID { get; set; }
		DateTime RangeStart { get; set; }
		DateTime RangeEnd { get; set; }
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
