using System.Collections.Generic;
using System.Reflection;
using Remoting;
using Seldevel.Settings.Server;

namespace Seldevel.Alerts
{
	/// <summary>
	/// Client-side proxy for the server's alert system: each member forwards its own name and
	/// arguments to the service registered as AlertSystem.ServiceName.
	/// </summary>
	public class AlertSystemProxy : Remotable, IAlertSystem
	{
		public AlertSystemProxy(string serviceName, IClientTransport transport)
			: base(serviceName, transport)
		{
		}

		public event ClientAlertActionFiredDelegate ClientAlertActionFired
		{
			add { SubscribeEvent(value, nameof(ClientAlertActionFired)); }
			remove { UnsubscribeEvent(value, nameof(ClientAlertActionFired)); }
		}

		public event ClientAlertActionTestedDelegate ClientAlertActionTested
		{
			add { SubscribeEvent(value, nameof(ClientAlertActionTested)); }
			remove { UnsubscribeEvent(value, nameof(ClientAlertActionTested)); }
		}

		public EmailSettings EmailSettings => IncreaseActivity<EmailSettings>(GetMemberName("get_EmailSettings"));

		public ConditionStateTrigger[] ConditionStateTriggers => IncreaseActivity<ConditionStateTrigger[]>(GetMemberName("get_ConditionStateTriggers"));

		public string GetAlertActionName(string alertActionTypeID)
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), alertActionTypeID);
		}

		public IEnumerable<AlertLogEntry> GetAlertLogEntries()
		{
			return IncreaseActivity<List<AlertLogEntry>>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public IEnumerable<ISessionAlertConfig> GetAllAlertConfigsForSession(string sessionID)
		{
			return IncreaseActivity<List<ISessionAlertConfig>>(GetMemberName(MethodBase.GetCurrentMethod().Name), sessionID);
		}

		public void SaveAlertConfigs(IEnumerable<AlertComponentConfigBundle> configBundles)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), new List<AlertComponentConfigBundle>(configBundles));
		}

		public void AddHostToAlert(int alertID, string sessionID, int hostID)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), alertID, sessionID, hostID);
		}

		public string AddMaskToAlert(int alertID, int maskID, string mask)
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), alertID, maskID, mask);
		}

		public int GetAlertConfigCount()
		{
			return IncreaseActivity<int>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}
	}
}
