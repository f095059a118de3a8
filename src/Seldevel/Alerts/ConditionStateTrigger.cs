using System;
using Seldevel.Utils;

namespace Seldevel.Alerts
{
	/// <summary>
	/// When an action fires: on each failing sample, when the condition starts failing, when it
	/// starts passing again, or on each passing sample. Stored by Value.
	/// </summary>
	public class ConditionStateTrigger : Enumeration
	{
		public static readonly ConditionStateTrigger EachTimeAlertConditionsFail = new ConditionStateTrigger(0, "EachTimeAlertConditionsFail", ConditionState.Fail, false);
		public static readonly ConditionStateTrigger WhenAlertConditionsStart = new ConditionStateTrigger(1, "WhenAlertConditionsStart", ConditionState.Fail, true);
		public static readonly ConditionStateTrigger WhenAlertConditionsEnd = new ConditionStateTrigger(2, "WhenAlertConditionsEnd", ConditionState.Pass, true);
		public static readonly ConditionStateTrigger EachTimeAlertConditionsPass = new ConditionStateTrigger(3, "EachTimeAlertConditionsPass", ConditionState.Pass, false);

		private readonly ConditionState state;
		private readonly bool onlyOnChange;

		private ConditionStateTrigger(short value, string name, ConditionState state, bool onlyOnChange) : base(value, name)
		{
			this.state = state;
			this.onlyOnChange = onlyOnChange;
		}

		/// <summary>
		/// Whether an action with this trigger runs for a sample that left the condition in
		/// state, didChange telling whether that state differs from the one before.
		/// </summary>
		public bool Matches(ConditionState state, bool didChange)
		{
			return state == this.state && (didChange || !onlyOnChange);
		}

		/// <summary>
		/// Read back by MetaSettings from the stored number.
		/// </summary>
		public static ConditionStateTrigger GetFromValue(object value)
		{
			return FromValueOrFirst<ConditionStateTrigger>(Convert.ToInt16(value));
		}
	}
}
