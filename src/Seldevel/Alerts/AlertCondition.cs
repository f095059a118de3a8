using System;
using IxdaRex;
using Seldevel.Settings;

namespace Seldevel.Alerts
{
	/// <summary>
	/// The rule of an alert, built for one host of one collector. Each sample sets
	/// CurrentConditionState, and every assignment raises ConditionStateChanged, changed or not.
	/// Its [Setting] properties are what the stored config holds.
	/// </summary>
	public abstract class AlertCondition : SettingsBase
	{
		private ConditionState currentConditionState = ConditionState.Unknown;

		protected AlertCondition() : base()
		{ }

		public abstract string TypeID { get; }

		public abstract string TypeName { get; }

		public int ID { get; set; }

		public string Name { get; set; }

		public string ConditionType { get; set; }

		/// <summary>
		/// The collector whose samples this condition reads.
		/// </summary>
		public ConditionAttribute Collector { get; set; }

		/// <summary>
		/// The host of that collector the condition watches.
		/// </summary>
		public AssistantDictionary Host { get; set; }

		public event ConditionStateChanged ConditionStateChanged;

		public ConditionState CurrentConditionState
		{
			get { return currentConditionState; }
			protected set
			{
				currentConditionState = value;
				ConditionStateChanged?.Invoke(value);
			}
		}

		public void Start()
		{
			PerformStart();
		}

		public void Stop()
		{
			PerformStop();
		}

		protected abstract void PerformStart();

		protected abstract void PerformStop();

		/// <summary>
		/// Called once for each finished trace with the host's latency and the trace time.
		/// </summary>
		public virtual void NewSample(float sample, DateTime timeStamp)
		{
		}

		/// <summary>
		/// This condition as the alert store keeps it.
		/// </summary>
		public AlertConditionConfig GetConfig()
		{
			return new AlertConditionConfig
			{
				ID = ID,
				Name = Name,
				ConditionType = TypeID,
				ConfigData = SerializeAsJObject()
			};
		}
	}
}
