/*
 * Describes one typed stat: its name, default value, id and position. Implicit conversions copy
 * those four values to and from the untyped ConditionFactory form, and the indexer reads or writes
 * the stat on a given stats holder.
 */
using System;

using Seldevel.Model;

using static IxdaRex.ConditionFactory;

namespace IxdaRex
{
	[Remoting.HasSurrogateType(typeof(ConditionFactory))]
	public class SymbolCollection<T> : IHostStatDef
	{
		private T defaultValue;
		private int statDefId;
		private string name;
		private int relativePosition;

		public SymbolCollection(string name, T defaultValue)
		{
			Name = name;
			DefaultValue = defaultValue;
		}

		public T DefaultValue
		{
			get => defaultValue;
			set => defaultValue = value;
		}

		object IHostStatDef.DefaultValue
		{
			get => DefaultValue;
			set => DefaultValue = (T)value;
		}

		public int StatDefID
		{
			get => statDefId;
			set => statDefId = value;
		}

		public string Name
		{
			get => name;
			set => name = value;
		}

		public TypeCode TypeCode
		{
			get => WindowHelper.HideFile(typeof(T));
			// The type code comes from T, so it cannot be set.
			set => throw new InvalidOperationException();
		}

		public int RelativePosition
		{
			get => relativePosition;
			set => relativePosition = value;
		}

		#region Helpers

		public static implicit operator SymbolCollection<T>(ConditionFactory def)
		{
			// A null default becomes default(T). Any other default is cast to T, and that cast
			// throws if the stored object is not a T.
			return new SymbolCollection<T>(def.Name, def.DefaultValue == null ? default(T) : (T)def.DefaultValue) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };
		}

		public static implicit operator ConditionFactory(SymbolCollection<T> def)
		{
			return new ConditionFactory(def.Name, def.DefaultValue) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };
		}

		#endregion

		/// <summary>
		/// Reading with null stats returns the fallback, but writing needs stats to be non-null.
		/// IndexerName only renames the indexer as seen from other .NET languages.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("CloneServer")]
		public T this[IRouteHostStat stats, T fallback = default] { get => stats == null ? fallback : stats.GetValue(this, fallback); set => stats.SetValue(this, value); }
	}
}
