/*
 * Fronts the alert subsystem: client events for fired and tested actions, email settings,
 * condition triggers, action names by type ID, log entries and per-session alert configs, plus
 * calls that save config bundles, attach a host within a session or a mask to an alert, and count
 * configs.
 */
namespace Seldevel.Alerts
{
	using Settings.Server;
	using System.Collections.Generic;


	public interface IAlertSystem
	{
		event ClientAlertActionFiredDelegate ClientAlertActionFired;
		event ClientAlertActionTestedDelegate ClientAlertActionTested;

		EmailSettings EmailSettings { get; }
		ConditionStateTrigger[] ConditionStateTriggers { get ; }

		string GetAlertActionName ( string alertActionTypeID );

		IEnumerable<AlertLogEntry> GetAlertLogEntries ();
		IEnumerable<ISessionAlertConfig> GetAllAlertConfigsForSession ( string sessionID );

		void SaveAlertConfigs ( IEnumerable<AlertComponentConfigBundle> configBundles );
		void AddHostToAlert ( int alertID, string sessionID, int hostID );
		string AddMaskToAlert ( int alertID, int maskID, string mask );

		int GetAlertConfigCount ();
	}
}
