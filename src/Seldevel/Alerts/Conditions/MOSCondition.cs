/*
 * Declares an alert condition with a fixed type ID, a display name and one float MOS setting. Its
 * start and stop do nothing, and it sets no condition state itself.
 */
using Seldevel.Settings;

namespace Seldevel.Alerts.Conditions
{
	public class MOSCondition : AlertCondition
	{
		#region ctor

		public MOSCondition() : base()
		{ }

		#endregion ctor

		#region AlertCondition overrides

		public override string TypeID => "IxdaRex.Conditions.MOSCondition";

		public override string TypeName => "MOS";


		#endregion AlertCondition overrides

		#region settings

		[Setting]
		public float MOS { get; set; }

		#endregion settings

		#region AlertCondition overrides

		protected override void PerformStart() { }

		protected override void PerformStop() {}

		#endregion AlertCondition overrides

	}
}
