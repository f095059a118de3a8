using System;
using System.Windows.Threading;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Controller;
using Seldevel.Settings;

namespace IxdaRex.WPF
{
    /// <summary>The main window's alert log, and the alert actions that run on this client.</summary>
    public partial class MainWindow
    {
        /// <summary>
        /// A connection through a transport reaches the engine's alert system by its proxy. The
        /// window hears each fired and each tested action, for those that run on the client.
        /// </summary>
        partial void ConnectAlertSystem()
        {
            if (Connection.Transport != null && Connection.AlertSystem == null)
                Connection.AlertSystem = new AlertSystemProxy(Seldevel.Alerts.AlertSystem.ServiceName, Connection.Transport);
            AlertSystem.ClientAlertActionFired += OnClientAlertAction;
            AlertSystem.ClientAlertActionTested += ProcessSite.ReduceMethod(new ClientAlertActionTestedDelegate(OnClientAlertAction));
        }

        partial void ShowAlertLog()
        {
            new StubCollection(new DeploymentScope(AlertSystem, PingServer)) { Owner = this }.Show();
        }

        /// <summary>The engine tells of an action on its own thread: the window runs it on its own.</summary>
        private void OnClientAlertAction(IClientAlertActionEventArgs args)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => RunClientAlertAction(args)));
        }

        /// <summary>
        /// A PlaySound action plays its file; a TrayNotification action shows its message among the
        /// window's notices. The other kinds ran in the engine.
        /// </summary>
        private void RunClientAlertAction(IClientAlertActionEventArgs args)
        {
            try
            {
                if (args.AlertActionType == new PlaySound().TypeID)
                    ConditionDesigner.ReduceMethod(SettingsBase.Deserialize<PlaySound>(args.SerializedAlertAction).SoundFile);
                else if (args.AlertActionType == new TrayNotification().TypeID)
                {
                    var action = SettingsBase.Deserialize<TrayNotification>(args.SerializedAlertAction);
                    if (action.ShouldPopupMessage)
                        ShowOfflineNotices().UncheckGroup(new SentinelOfflineNotificationArgs
                        {
                            Message = action.RenderTemplate(action.PopupMessageTemplate, new AlertTemplateDataSource { AlertName = args.AlertName }, null, true)
                        });
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }
    }
}
