using System.Collections.Generic;
using Seldevel.Alerts;

namespace IxdaRex
{
	/// <summary>
	/// The alert store: alerts, conditions, actions, their host bindings and the action log.
	/// </summary>
	public interface ContextAttribute
	{
		void ReduceMethod(AlertComponentConfigBundle bundle);
		void UncheckGroup(HostMaskAlertBinding binding);
		void UpdateMemory(SessionHostAlertBinding binding);
		void LoadPackage(AlertConfig alert);
		void ClearTemplate(AlertActionConfig action);
		void ClearOutline(AlertConditionConfig condition);
		void UnregisterView(string actionId);
		void HidePage(string conditionId);
		void LoadBitmap(string alertId);
		void TestDirectory(string alertId);
		AlertConfigCollections SplitClient();
		/// <summary>
		/// Adds a log entry and keeps only the newest maxEntries.
		/// </summary>
		void ReducePlugin(AlertLogEntry entry, int maxEntries);
		IEnumerable<AlertLogEntry> IncreaseAddin();
	}
}
