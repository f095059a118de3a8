/*
 * Turns legacy settings sections into current server settings, client settings, alerts and
 * workspace links, and then writes a plain-text report of what happened. UpdateMemory runs each
 * requested MigrationOption in a fixed order. Each option runs inside its own try block, so a
 * failure is recorded in the shared MigrationResult and the later options still run. Server
 * settings are built in memory and saved in one step; client settings are saved only when that
 * save succeeds. Alerts are created afterwards and kept in a list that pairs each new alert with
 * its legacy alert, so the Workspace step can attach hosts by legacy alert number.
 * WriteMigrationReport runs last, and ConvertEvent with ToStateTrigger turns legacy alert events
 * into alert actions.
 */
using MetaUI;
using MimeKit;
using Newtonsoft.Json.Linq;
using IxdaRex.WPF.LegacyMigrations;
using static IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings;
using static IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Alerts.Conditions;
using Seldevel.Controller;
using Seldevel.Settings;
using Seldevel.Settings.Server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using LegacyAlertSettings = IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings;

namespace IxdaRex
{
    // Helper class in support of migrating settings from 5.5.7-and-lower to 5.5.8+

    public static class FileAttribute
    {
        /// <summary>
        /// Full path of the report file: a folder from OptionsInfo.UpdateMemory combined with a
        /// fixed file name. It is recomputed on every read. ConvertEvent uses the same folder to
        /// root relative log file paths.
        /// </summary>
        public static String ReduceMethod
        {
            get { return Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.keywordsList), ImageStream.ReduceMethod(115361)); }
        }

        /// <summary>
        /// Builds the report in three blocks: notes grouped by option, then unignored issues from
        /// the parsed sections, then exceptions grouped by option. The text goes into one
        /// StringBuilder and is written to disk in a single call at the end.
        /// </summary>
        private static void WriteMigrationReport(IxdaRex.WPF.LegacyMigrations.MigrationResult migrationResult, IEnumerable<QueueAttribute> sections)
        {
            StringBuilder report = new StringBuilder();
            report.Append(ImageStream.ReduceMethod(115412));
            report.AppendLine();
            // MigrationNotes is keyed by option. Each note becomes one line built from the option
            // key, the note type and the message, in that argument order for the format template.
            foreach (KeyValuePair<IxdaRex.WPF.LegacyMigrations.MigrationOption, List<IxdaRex.WPF.LegacyMigrations.MigrationNote>> it in migrationResult.MigrationNotes)
            {
                foreach (IxdaRex.WPF.LegacyMigrations.MigrationNote note in it.Value)
                {
                    report.AppendLine(string.Format(ImageStream.ReduceMethod(115459), it.Key, note.NoteType, note.Message));
                }
            }
            report.AppendLine();
            report.AppendLine();
            report.Append(ImageStream.ReduceMethod(115490));
            report.AppendLine();
            foreach (QueueAttribute section in sections)
            {
                // Only issues whose Level equals ActionEditor.versionLength and that are not
                // marked Ignored are listed. Issues at any other level are left out of the report.
                foreach (ActivatorResolver item in section.ReduceMethod.Where(issue => issue.Level == ActionEditor.versionLength && !issue.Ignored)) 
                {
                    // An UnknownSection is labelled by its own SectionName; any other section is
                    // labelled by its runtime type name, so a Graph section shows as "Graph". The
                    // description part is wrapped in a second template only when it is non-empty;
                    // otherwise an empty string fills that slot.
                    report.AppendLine(string.Format(ImageStream.ReduceMethod(115583),
                        (section as UnknownSection)?.SectionName ?? section.GetType().Name,
                        item.Name,
                        !string.IsNullOrEmpty(item.Description) ? string.Format(ImageStream.ReduceMethod(115610), item.Description) : ""
                    ));
                }
            }
            report.AppendLine();
            report.AppendLine();
            // Any() on the dictionary is true as soon as one option key exists, so the heading is
            // written whenever any exception was recorded.
            if (migrationResult.MigrationExceptions.Any())
            {
                report.AppendLine(ImageStream.ReduceMethod(115621));
                foreach (KeyValuePair<IxdaRex.WPF.LegacyMigrations.MigrationOption, List<Exception>> it in migrationResult.MigrationExceptions)
                {
                    foreach (Exception e in it.Value)
                    {
                        // Each exception gets its option line, then only its Message (no stack
                        // trace), then a blank line as a separator.
                        report.AppendLine(string.Format(ImageStream.ReduceMethod(115678), it.Key));
                        report.AppendLine(e.Message);
                        report.AppendLine();
                    }
                }
            }
            // WriteAllText replaces any earlier report at this path. This call is not wrapped in a
            // try, so an I/O error here reaches the caller of UpdateMemory.
            File.WriteAllText(ReduceMethod, report.ToString());
        }

        //Migration Script
        public static async Task<IxdaRex.WPF.LegacyMigrations.MigrationResult> UpdateMemory
            (IEnumerable<IxdaRex.WPF.LegacyMigrations.MigrationOption> options, IEnumerable<QueueAttribute> sections)
        {
            // Collects notes, exceptions and the list of options that finished for every step
            // below. The same object is returned to the caller and passed to WriteMigrationReport.
            IxdaRex.WPF.LegacyMigrations.MigrationResult migrationResult = new IxdaRex.WPF.LegacyMigrations.MigrationResult();

            var main = IxdaRex.WPF.MainWindow.Instance;
            main.ResolveStore();

            // Both settings objects start fresh, so anything not migrated keeps its constructor
            // default. The `x ?? current` pattern used below keeps that default whenever the
            // legacy value is null.
            var serverSettings = new ServerSettings();
            var clientSettings = new ClientSettings();

            // Gates the client settings save after the finally block. It becomes true only after
            // the server settings save returns without an exception.
            bool serverSettingsSaved = false;

            // Paired with UnregisterView in the finally block, so the pair holds even if a step
            // throws. The Alerts and Workspace steps run after that finally block.
            MethodQueue.Current.IncreaseActivity();
            try
            {
                // Every option block follows one pattern. On success it adds an Info note and
                // appends the option to MigrationOptionsPerformed. On an exception it records the
                // exception under that option, and the option is not marked performed.
                if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.General))
                {
                    try
                    {
                        //Internet? Don't see anything saved from here
                        var internet = sections.ReduceMethod<Internet>();

                        // The result is null-checked, so when no Graph section was parsed the
                        // client General settings keep their defaults.
                        var graph = sections.ReduceMethod<Graph>();
                        if (graph != null)
                        {
                            // Example: ShowRoundTripRow null keeps the current
                            // ShowRoundTripTimeRow, while ShowRoundTripRow false overwrites it
                            // with false.
                            clientSettings.General.ShowRoundTripTimeRow = graph.ShowRoundTripRow
                                ?? clientSettings.General.ShowRoundTripTimeRow;
                            clientSettings.General.IncludeSettingsNameInTargetDesc = graph.ShowSettingsNameInDescription
                                ?? clientSettings.General.IncludeSettingsNameInTargetDesc;
                        }

                        var summary = sections.ReduceMethod<IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.Summary>();
                        if (summary != null)
                        {
                            clientSettings.General.AutoShowTimelineGraphsForTargetsOnSummary = summary.AutoShowTimeGraphs
                                ?? clientSettings.General.AutoShowTimelineGraphsForTargetsOnSummary;
                        }

                        var position = sections.ReduceMethod<IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.Position>();
                        if (position != null)
                        {
                            clientSettings.General.MinimizeWhenWindowClosed = position.MinimizeInsteadOfClose ?? 
                                clientSettings.General.MinimizeWhenWindowClosed;
                            // SplashTimer is copied only when present. Positive values pass
                            // through and zero or negative become -1, so 3 gives 3 and 0 gives -1.
                            if (position.SplashTimer != null)
                            {
                                int splash = position.SplashTimer.Value;
                                clientSettings.General.ShowWelcomeScreen = splash > 0? splash: -1;
                            }
                            clientSettings.General.IconInToolTray = position.UseToolTray ?? clientSettings.General.IconInToolTray;
                        }
                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.General, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                            ImageStream.ReduceMethod(173239));
                        migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.General);
                    }
                    catch (Exception ex)
                    {
                        migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.General, ex);
                    }
                }

                // The web server values go into serverSettings only. They reach storage through
                // the combined save further down, not here.
                if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.WebServer))
                {
                    try
                    {
                        var http = sections.ReduceMethod<IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.HTTPServer>();

                        // Same null-coalescing pattern: each legacy field that is set replaces the
                        // default, and each unset field leaves it alone.
                        serverSettings.WebServerSettings.ServerEnabled = http.Enabled ?? serverSettings.WebServerSettings.ServerEnabled;
                        serverSettings.WebServerSettings.Username = http.UserName ?? serverSettings.WebServerSettings.Username;
                        serverSettings.WebServerSettings.Password = http.Password ?? serverSettings.WebServerSettings.Password;
                        serverSettings.WebServerSettings.Port = http.Port ?? serverSettings.WebServerSettings.Port;

                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.WebServer, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                            ImageStream.ReduceMethod(173316));
                        migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.WebServer);
                    }
                    catch (Exception ex)
                    {
                        migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.WebServer, ex);
                    }
                }

                if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.Email))
                {
                    try
                    {
                        var email = sections.ReduceMethod<IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.EMail>();

                        // Email values are staged in serverSettings.EmailSettings and persisted
                        // only by the combined server save below.
                        serverSettings.EmailSettings.UseSmtpAuth = email.AuthenticateSMTP ?? serverSettings.EmailSettings.UseSmtpAuth;
                        serverSettings.EmailSettings.ReturnAddress = email.ReturnAddress ?? serverSettings.EmailSettings.ReturnAddress;
                        serverSettings.EmailSettings.SmtpServer = email.SMTPServer ?? serverSettings.EmailSettings.SmtpServer;
                        serverSettings.EmailSettings.SmtpServerUsername = email.SMTPUsername ?? serverSettings.EmailSettings.SmtpServerUsername;
                        serverSettings.EmailSettings.SmtpServerPassword = email.SMTPPassword ?? serverSettings.EmailSettings.SmtpServerPassword;
                        serverSettings.EmailSettings.UseStartTls = email.UseSTARTTLSIfAvailable ?? serverSettings.EmailSettings.UseStartTls;


                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Email, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                            ImageStream.ReduceMethod(173399));
                        migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.Email);
                    }
                    catch (Exception ex)
                    {
                        migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Email, ex);
                    }
                }

                // Target history is written straight into MethodQueue.EphemeralSettings rather
                // than into the staged settings objects. It therefore takes effect whether or not
                // the later server save succeeds.
                if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.TargetHistory))
                {
                    try
                    {
                        var history = sections.ReduceMethod<History>();
                        // Clearing first makes the legacy items replace the current history rather
                        // than append to it.
                        MethodQueue.EphemeralSettings.TargetHistory.Clear();
                        MethodQueue.EphemeralSettings.TargetHistory.AddRange(history.Items);
                        MethodQueue.EphemeralSettings.UncheckGroup();
                        IxdaRex.WPF.MainWindow.Instance.TargetHistoryItemList.ReduceMethod();

                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.TargetHistory, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                            ImageStream.ReduceMethod(173472));
                        migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.TargetHistory);
                    }
                    catch (Exception ex)
                    {
                        migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.TargetHistory, ex);
                    }
                }


                //This is an actual set of server configurations, and a set of client's "Shared" configs
                if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs))
                {
                    try
                    {
                        // Each NamedConfiguration section yields one server configuration and one
                        // paired client configuration, in section order. The order matters because
                        // the first server configuration becomes the default further down.
                        foreach (var config in sections.OfType<NamedConfiguration>())
                        {
                            // The per-configuration try means one bad section adds an exception
                            // plus a Warning note naming it, and the loop moves on. The
                            // configurations already added to both lists at the top of the block
                            // stay there with whatever fields were set before the failure.
                            try
                            {
                                var newServerConfig = new ServerConfiguration();
                                serverSettings.Configurations.Add(newServerConfig);
                                // The client configuration is constructed from the server
                                // configuration's Shared object, cast to SharedConfiguration, so
                                // the pair is tied together from creation.
                                var newClientConfig = new ClientConfiguration((SharedConfiguration)newServerConfig.Shared);
                                clientSettings.Configurations.Add(newClientConfig);

                                // The ID is derived from the configuration name through
                                // ActivityConverter.ClearOutline, so equal names give equal IDs.
                                // The client copy takes the same ID so the pair matches. The
                                // Workspace step derives a target's configuration ID the same way
                                // to find it again.
                                newServerConfig.ID = ActivityConverter.ClearOutline(config.Name).ToString();
                                newClientConfig.ID = newServerConfig.ID;
                                newServerConfig.Name = config.Name;
                                newClientConfig.Name = config.Name;
                                newServerConfig.Shared.Description = config.Description;

                                //Server-side engine settings
                                if (config.InterHopDelay != null)
                                {
                                    // Legacy timings are stored as milliseconds: 250 becomes a
                                    // TimeSpan of 0.25 seconds. A null value leaves the engine
                                    // default.
                                    newServerConfig.Engine.InterHopDelay = TimeSpan.FromMilliseconds(config.InterHopDelay.Value);
                                }
                                if (config.TimeoutTime != null)
                                {
                                    newServerConfig.Engine.Timeout = TimeSpan.FromMilliseconds(config.TimeoutTime.Value);
                                }
                                newServerConfig.Engine.PacketSize = config.PacketSize ?? newServerConfig.Engine.PacketSize;
                                if (config.PacketType != null)
                                {
                                    // Raw sockets and TCP each set a PingTypeID; TCP also copies
                                    // the target port when one is given. UDP sets an ID only when
                                    // UDPPacketStyle is null, and otherwise leaves the engine
                                    // default. A missing PacketType selects a separate ID in the
                                    // else branch.
                                    switch (config.PacketType.Value)
                                    {
                                        case IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.PacketType.ptRawSockets:
                                            newServerConfig.Engine.PingTypeID = ImageStream.ReduceMethod(45070);
                                            break;
                                        case IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.PacketType.ptTCP:
                                            newServerConfig.Engine.PingTypeID = ImageStream.ReduceMethod(46267);
                                            if (config.TCPTargetPort != null)
                                            {
                                                // The cast to ushort keeps the low 16 bits in an
                                                // unchecked context, so ports from 0 to 65535 pass
                                                // through unchanged.
                                                IconConverter.ReduceMethod(newServerConfig.Engine.PacketGenSettings).TCPPort = (ushort)config.TCPTargetPort.Value;
                                            }
                                            break;
                                        case IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.PacketType.ptUDP:
                                            if (config.UDPPacketStyle == null)
                                            { 
                                                newServerConfig.Engine.PingTypeID = ImageStream.ReduceMethod(47885);
                                            }
                                            break;
                                    }
                                } else
                                {
                                    newServerConfig.Engine.PingTypeID = ImageStream.ReduceMethod(88099);
                                }
                                if (config.SetDontFragmentFlag != null)
                                {
                                    // The legacy flag has the opposite sense: SetDontFragmentFlag
                                    // true gives AllowPacketFragmentation false, and false gives
                                    // true.
                                    newServerConfig.Engine.AllowPacketFragmentation = !(bool)config.SetDontFragmentFlag;
                                }
                                newServerConfig.Engine.TosDSCPHeaderByte = config.ToSByte ?? newServerConfig.Engine.TosDSCPHeaderByte;
                                // Cargo type 1 maps to String and 2 maps to File. Any other number
                                // leaves AdvCargo at its default. The cargo string and file path
                                // below are copied whatever the type is.
                                if (config.PacketCargoType != null)
                                {
                                    if (config.PacketCargoType == 1)
                                    {
                                        newServerConfig.Engine.AdvCargo = AdvancedCargo.String;
                                    } 
                                    else if (config.PacketCargoType == 2)
                                    {
                                        newServerConfig.Engine.AdvCargo = AdvancedCargo.File;
                                    }
                                }
                                newServerConfig.Engine.AdvCargoValue = config.PacketCargoString ?? newServerConfig.Engine.AdvCargoValue;
                                newServerConfig.Engine.AdvCargoFilePath = config.PacketCargoFile ?? newServerConfig.Engine.AdvCargoFilePath;

                                //Client-side client-and-server settings, and "Shared" server config settings
                                newClientConfig.Shared.LatencyLevelWarn = config.WarningSpeed ?? newClientConfig.DisplaySettings.LatencyLevelWarn;
                                newClientConfig.Shared.LatencyLevelCritical = config.BadSpeed ?? newClientConfig.DisplaySettings.LatencyLevelCritical;

                                //"Shared" client settings that end in "DisplaySettings"
                                newClientConfig.DisplaySettings.DrawLineToShowMinMaxRange = config.GraphMinMaxRange ?? newClientConfig.DisplaySettings.DrawLineToShowMinMaxRange;

                                // Display settings follow the same pattern: each legacy value that
                                // is present overrides the client default.
                                newClientConfig.DisplaySettings.LostPacketPc = config.PacketLossGraphScale ?? newClientConfig.DisplaySettings.LostPacketPc;
                                if (config.GraphScale != null)
                                {
                                    // A GraphScale of 0 becomes -1 and any other value passes
                                    // through, so 0 gives -1 and 500 gives 500.
                                    int graphScale = (int)config.GraphScale;
                                    newClientConfig.DisplaySettings.ScaleSampleTimesMS = (graphScale == 0) ? -1 : graphScale;
                                }

                                // The jitter graph options map one to one onto DisplaySettings,
                                // each falling back to its current value when the legacy field is
                                // null.
                                newClientConfig.DisplaySettings.ShowJitterGraphs = config.GraphJitter ?? newClientConfig.DisplaySettings.ShowJitterGraphs;
                                newClientConfig.DisplaySettings.JitterGraphHeight = config.JitterGraphSize ?? newClientConfig.DisplaySettings.JitterGraphHeight;
                                newClientConfig.DisplaySettings.ScaleJitterMS = config.JitterScale ?? newClientConfig.DisplaySettings.ScaleJitterMS;
                                newClientConfig.DisplaySettings.JitterHideHeight = config.MinGraphSizeForJitter ?? newClientConfig.DisplaySettings.JitterHideHeight;
                                newClientConfig.DisplaySettings.JitterGraphTargetLine = config.JitterTarget ?? newClientConfig.DisplaySettings.JitterGraphTargetLine;

                                // An Info note is added per configuration, naming it, only when
                                // every field above was applied without an exception.
                                migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                                    string.Format(ImageStream.ReduceMethod(173563), config.Name));
                            } catch(Exception ex)
                            {
                                migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs, ex);
                                migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs, 
                                    IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning, string.Format(ImageStream.ReduceMethod(173632), config.Name));
                            }
                        }
                        // Reached even when single configurations failed, because the inner catch
                        // absorbs those failures. Only an exception outside the loop stops
                        // NamedConfigs from being marked performed.
                        migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs);
                    }
                    catch (Exception ex)
                    {
                        migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs, ex);
                    }
                }

                //Save server and update all the client settings in one go
                try
                {
                    // Guarantees at least one server configuration exists. With none migrated, a
                    // new configuration from CreateServerConfiguration is added and made default;
                    // otherwise the first migrated one becomes the default.
                    if (!serverSettings.Configurations.Any())
                    {
                        ServerConfiguration configuration = IxdaRex.WPF.MainWindow.Settings.CreateServerConfiguration();
                        serverSettings.Configurations.Add(configuration);
                        serverSettings.DefaultConfigID = configuration.ID;
                    } else
                    {
                        serverSettings.DefaultConfigID = serverSettings.Configurations.First().ID;
                    }
                    // The whole staged serverSettings object is wrapped in MetaSettings and saved
                    // through PingServer in one call. The flag is set only after that call
                    // returns.
                    MetaSettings socketSettings = new MetaSettings(serverSettings);
                    IxdaRex.WPF.MainWindow.Instance.PingServer.SaveMetaSettings(socketSettings);
                    serverSettingsSaved = true;
                    // Runs only after a successful save, since any exception above jumps to the
                    // catch block first.
                    IxdaRex.WPF.MainWindow.Instance.EditEditor();

                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic,
                        IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info, ImageStream.ReduceMethod(173719));

                }
                catch (Exception ex)
                {
                    // Keeps the flag false on any failure in this block, so the client settings
                    // save after the finally block is skipped.
                    serverSettingsSaved = false;
                    migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic, ex);
                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic,
                        IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning, ImageStream.ReduceMethod(173796));
                }
            }
            finally
            {
                // Runs whether the steps above completed or threw, ending the activity started
                // before the try block.
                MethodQueue.Current.UnregisterView();
            }

            // Client settings are stored only when the server settings they pair with by
            // configuration ID were stored. A failure here adds an exception plus a Warning note
            // under Generic.
            if (serverSettingsSaved)
            {
                try
                {
                    IxdaRex.WPF.MainWindow.Settings.SaveClientSettings(clientSettings);
                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic,
                        IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info, ImageStream.ReduceMethod(173857));

                } 
                catch (Exception ex)
                {
                    migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic, ex);
                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Generic,
                        IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning, ImageStream.ReduceMethod(173934));
                }
            }

            //We need this outside of the server settings save, in case we have alerts but not named configs
            //(in which case we need to map Config IDs)
            List<Tuple<Seldevel.Alerts.Alert, LegacyAlertSettings.Alert>> legacyAlertMap = null;
            // Alerts are created through the running application after the server save, one per
            // legacy alert that has a latency condition.
            if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts))
            {
                try
                {
                    // Only sections of type AlertWithLatencyCondition are migrated. Each becomes
                    // an alert with a LatencySampleCountCondition.
                    var alertsWithLatency = sections.OfType<AlertWithLatencyCondition>();

                    // Assigned only inside the Alerts option. The Workspace step reads it only
                    // when the Alerts option is also chosen, and looks up new alerts there by
                    // legacy Number.
                    legacyAlertMap = new List<Tuple<Seldevel.Alerts.Alert, IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.Alert>>();

                    foreach (var alert in alertsWithLatency)
                    {
                        try
                        {
                            // The condition takes its ConditionType and Name from its own TypeID
                            // and TypeName. The counts copy over directly: TraceCount 10,
                            // BadTraceCount 3 and AlertSpeed 200 give SamplesToExamine 10,
                            // SamplesOver 3 and OverMS 200.
                            var newCondition = new LatencySampleCountCondition();
                            newCondition.ConditionType = newCondition.TypeID;
                            newCondition.Name = newCondition.TypeName;
                            newCondition.SamplesToExamine = alert.TraceCount;
                            newCondition.SamplesOver = alert.BadTraceCount;
                            newCondition.OverMS = alert.AlertSpeed;

                            var newAlert = new Seldevel.Alerts.Alert
                            {
                                Condition = newCondition,
                                Actions = new List<AlertAction>(),
                                Name = alert.Name
                            };
                            // The pairing is recorded before the actions are built and before the
                            // alert is sent. The entry therefore stays in the list even when a
                            // later step for this alert throws.
                            legacyAlertMap.Add(Tuple.Create(newAlert, (IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.Alert)alert));

                            // Only events of type EventSupported are converted, each in its own
                            // try so one bad event adds a Warning naming its EventTypeName. A null
                            // from ConvertEvent, for an unhandled subtype, is skipped without a
                            // note.
                            foreach (var legacyEvent in alert.Events.OfType<EventSupported>())
                            {
                                try
                                {
                                    var newEvent = FileAttribute.ConvertEvent(legacyEvent, migrationResult);
                                    if (newEvent != null)
                                    {
                                        newAlert.Actions.Add(newEvent);
                                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                                            string.Format(ImageStream.ReduceMethod(173995),
                                            newAlert.Name, newEvent.Name));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, ex);
                                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                        string.Format(ImageStream.ReduceMethod(174100), legacyEvent.EventTypeName));
                                }
                            }

                            // The alert is wrapped in MetaSettings and sent as a ContextConverter
                            // request to ScreenService.DoAction. The response's HTML property is
                            // then parsed as JSON.
                            var newAlertMeta = new MetaSettings(newAlert);
                            var request = new ContextConverter
                            {
                                Page = ImageStream.ReduceMethod(174185),
                                EditableSettings = newAlertMeta
                            };
                            var newAlertResponseMeta = IxdaRex.WPF.MainWindow.Instance.ScreenService.DoAction(request);
                            var newAlertResponseJson = JObject.Parse(newAlertResponseMeta.HTML);

                            // The new alert's ID is read from one JSON property through
                            // BitmapTableDeviceStream.ReduceMethod. A null result gives -1. The
                            // mask and host links below use this ID.
                            newAlert.AlertID = BitmapTableDeviceStream.ReduceMethod(newAlertResponseJson[ImageStream.ReduceMethod(174238)]) ?? -1;

                            foreach (string globalMask in alert.GlobalMaskAssociations)
                            {
                                // Each global mask is attached with 0 as the second argument. A
                                // non-empty returned string counts as an error and becomes a
                                // Warning note; an empty or null string becomes an Info note.
                                var error = IxdaRex.WPF.MainWindow.Instance.AlertSystem.AddMaskToAlert(newAlert.AlertID, 0, globalMask);
                                if (!string.IsNullOrEmpty(error))
                                {
                                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                        string.Format(ImageStream.ReduceMethod(174253), globalMask, alert.Name, error));
                                } else
                                {
                                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info, 
                                        string.Format(ImageStream.ReduceMethod(174366), globalMask, alert.Name));
                                }
                            }

                            migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                                string.Format(ImageStream.ReduceMethod(174465), newAlert.Name));
                        } catch (Exception ex)
                        {
                            migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, ex);
                            migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                string.Format(ImageStream.ReduceMethod(174552), alert.Name));
                        }
                    }

                    // Marked performed even if single alerts failed, because the per-alert catch
                    // absorbs those failures.
                    migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts);
                }
                catch (Exception ex)
                {
                    migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, ex);
                }
            }


            // Reads the legacy workspace file, opens it in the main window, and then links its
            // targets to migrated configurations and alerts.
            if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace))
            {
                try
                {
                    // The file is loaded and parsed into a TreeNodeType before EnablePage is
                    // awaited. A null SaveDataWithWorkspace is treated as false.
                    var workspace = sections.ReduceMethod<IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.Workspace>();
                    var workspaceFile = PcitureScope.ReduceMethod(workspace.CurrentWorkspace);
                    TreeNodeType treeNodeType = TreeNodeType.ReduceMethod(workspaceFile);
                    await IxdaRex.WPF.MainWindow.Instance.EnablePage(workspace.CurrentWorkspace, workspace.SaveDataWithWorkspace ?? false);

                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Info,
                        string.Format(ImageStream.ReduceMethod(174611), workspace.CurrentWorkspace));

                    //Named configs is also a server settings migration, but just in case we still need to link them here
                    if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.NamedConfigs))
                    {
                        // Each target's configuration ID is derived from target.Config the same
                        // way the NamedConfigs step derived IDs from names. That makes the match
                        // against the staged serverSettings below possible.
                        foreach (DialogSet target in treeNodeType.Targets)
                        {
                            var existingNamedConfigGuid = ActivityConverter.ClearOutline(target.Config).ToString();
                            var targetGuid = target.ReduceMethod();
                            // When a staged configuration matches, the target's collector is found
                            // from its session ID and switched to that configuration. A missing
                            // collector or a missing configuration each add a Warning naming the
                            // target.
                            if (serverSettings.Configurations.Any(a => AspectTable.ReduceMethod(a.ID, existingNamedConfigGuid)))
                            {
                                var collectorID = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCollectorIDBySessionID(targetGuid);
                                ICollector collector = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCollectorByID(collectorID);
                                if (collector != null)
                                {
                                    collector.SetConfiguration(existingNamedConfigGuid);
                                } else
                                {
                                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                        string.Format(ImageStream.ReduceMethod(174686), target.TargetName));
                                }
                            }
                            else
                            {
                                migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                    string.Format(ImageStream.ReduceMethod(174763), target.TargetName));
                            }
                        }
                    }

                    //Alert associations
                    if (options.Contains(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts))
                    {
                        // Runs per target inside its own try. A parse error or any other exception
                        // only abandons that target's remaining entries and adds a Warning naming
                        // it.
                        foreach (var target in treeNodeType.Targets)
                        {
                            try
                            {
                                // A null TargetSpecificAlerts is treated as an empty string. A
                                // target with no entries is skipped before any collector lookup.
                                var alertsForTarget = ProjectLoader.ReducePlugin(target.TargetSpecificAlerts ?? "");
                                if (alertsForTarget.Length == 0)
                                {
                                    continue;
                                }
                                var targetGuid = target.ReduceMethod();
                                var collectorID = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCollectorIDBySessionID(targetGuid);
                                ICollector collector = IxdaRex.WPF.MainWindow.Instance.PingServer.GetCollectorByID(collectorID);
                                if (collector == null)
                                {
                                    migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                        string.Format(ImageStream.ReduceMethod(174856), target.TargetName));
                                    continue;
                                }

                                // Each entry has the form "<ip>=1,3": the text before '=' is the
                                // host address and the comma-separated numbers after it are legacy
                                // alert numbers.
                                for (int i = 0; i < alertsForTarget.Length; i++)
                                {
                                    var ipAndAlertNumbers = alertsForTarget[i];
                                    var ipSplit = ipAndAlertNumbers.Split('=');
                                    // IPAddress.Parse throws FormatException on malformed text,
                                    // which the per-target catch turns into an exception plus a
                                    // Warning.
                                    var ip = IPAddress.Parse(ipSplit[0]);
                                    // A result of -1 means the collector has no host with that
                                    // address. A Warning is added and the next entry is tried.
                                    var hostIndex = collector.FindHostByIP(ip);
                                    if (hostIndex == -1)
                                    {
                                        migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                            string.Format(ImageStream.ReduceMethod(175022), target.TargetName, ip));
                                        continue;
                                    }
                                    var alertNumbersString = ipSplit[1];
                                    // Select is lazy, so Int32.Parse runs during the foreach
                                    // below. A non-numeric item throws there, partway through the
                                    // entry.
                                    var alertNumbers = alertNumbersString.Split(',').Select(a => Int32.Parse(a));
                                    foreach (int alertNumber in alertNumbers)
                                    {
                                        // Matches on the legacy alert Number; if two legacy alerts
                                        // share a number, the first one in the list wins.
                                        var alertFromFile = legacyAlertMap.FirstOrDefault(tuple => tuple.Item2.Number == alertNumber);
                                        if (alertFromFile != null)
                                        {
                                            // Links the host to the alert ID returned when the
                                            // alert was created, using the target's session GUID
                                            // and the host index found above.
                                            IxdaRex.WPF.MainWindow.Instance.AlertSystem.AddHostToAlert(alertFromFile.Item1.AlertID, targetGuid, hostIndex);
                                        }
                                        else
                                        {
                                            migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                                string.Format(ImageStream.ReduceMethod(175206), target.TargetName, ip, alertNumber));
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, ex);
                                migrationResult.AddMigrationNote(IxdaRex.WPF.LegacyMigrations.MigrationOption.Alerts, IxdaRex.WPF.LegacyMigrations.MigrationNoteType.Warning,
                                    string.Format(ImageStream.ReduceMethod(175430), target.TargetName));
                            }
                        }
                    }

                    // Marked performed even when single targets failed, because each target has
                    // its own catch.
                    migrationResult.MigrationOptionsPerformed.Add(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace);
                }
                catch (Exception ex)
                {
                    migrationResult.AddMigrationException(IxdaRex.WPF.LegacyMigrations.MigrationOption.Workspace, ex);
                }
            }
            // The report is written after every step, including when no option was chosen, and
            // holds everything recorded in migrationResult.
            WriteMigrationReport(migrationResult, sections);
            return migrationResult;
        }

        /// <summary>
        /// ntNotifyEachBad, and any value without its own case, maps to
        /// EachTimeAlertConditionsFail.
        /// </summary>
        private static Seldevel.Alerts.ConditionStateTrigger ToStateTrigger(LegacyAlertSettings.NotificationType notificationType)
        {
            switch (notificationType)
            {
                case IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.NotificationType.ntNotifyEachGood:
                    return ConditionStateTrigger.EachTimeAlertConditionsPass;
                case IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.NotificationType.ntNotifyFirstEvent:
                    return ConditionStateTrigger.WhenAlertConditionsStart;
                case IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.NotificationType.ntNotifyWhenGood:
                    return ConditionStateTrigger.WhenAlertConditionsEnd;
                case IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.NotificationType.ntNotifyEachBad:
                default:
                    return ConditionStateTrigger.EachTimeAlertConditionsFail;
            }
        }

        /// <summary>
        /// Tests the legacy event against five subtypes in order and builds the matching action
        /// with its trigger from ToStateTrigger. Any other subtype returns null, which the caller
        /// skips.
        /// </summary>
        private static Seldevel.Alerts.AlertAction ConvertEvent(LegacyAlertSettings.EventSupported legacyEvent, IxdaRex.WPF.LegacyMigrations.MigrationResult migrationResult)
        {
            if (legacyEvent is LegacyAlertSettings.EventRestCall)
            {
                var eventRestCall = legacyEvent as LegacyAlertSettings.EventRestCall;
                // ActionType and Name come from a separate new instance's TypeID and TypeName. The
                // body and address text are passed through ProjectLoader.TestDirectory before they
                // are stored.
                var newAction = new Seldevel.Alerts.Actions.WebRestCall
                {
                    StateTrigger = ToStateTrigger(eventRestCall.NotificationType),
                    ActionType = new WebRestCall().TypeID,
                    Name = new WebRestCall().TypeName,
                    DiscardDuplicateFailures = eventRestCall.DiscardDuplicateFailures,
                    Body = ProjectLoader.TestDirectory(eventRestCall.RESTBody),
                    RestAddress = ProjectLoader.TestDirectory(eventRestCall.RESTAddress),
                    RestMethod = eventRestCall.RESTMethod,
                    RetrySeconds = eventRestCall.RESTRetryTime
                };
                return newAction;
            }
            else if (legacyEvent is LegacyAlertSettings.EventLogToFile)
            {
                var eventLogToFile = legacyEvent as LegacyAlertSettings.EventLogToFile;
                var newAction = new Seldevel.Alerts.Actions.LogToFile
                {
                    StateTrigger = ToStateTrigger(eventLogToFile.NotificationType),
                    ActionType = new LogToFile().TypeID,
                    Name = new LogToFile().TypeName
                };
                // A relative log name is rooted in the same folder as the migration report, so
                // "alerts.log" becomes that folder plus "alerts.log". A rooted path is kept as is.
                // A Warning note citing the original mask is added in both cases.
                string logFile = eventLogToFile.LogFileNameMask;
                if (!Path.IsPathRooted(logFile))
                {
                    logFile = Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.keywordsList), logFile);
                }
                newAction.LogFile = ProjectLoader.TestDirectory(logFile);
                migrationResult.AddMigrationNote(MigrationOption.Alerts, MigrationNoteType.Warning, 
                    string.Format(ImageStream.ReduceMethod(115689), eventLogToFile.LogFileNameMask));

                return newAction;
            }
            else if (legacyEvent is LegacyAlertSettings.EventPlaySound)
            {
                var eventPlaySound = legacyEvent as LegacyAlertSettings.EventPlaySound;
                var newAction = new Seldevel.Alerts.Actions.PlaySound
                {
                    StateTrigger = ToStateTrigger(eventPlaySound.NotificationType),
                    ActionType = new PlaySound().TypeID,
                    Name = new PlaySound().TypeName
                };

                // A sound path starting with ImageSite.UpdateMemory keeps only its file name. Any
                // other path is kept only if the file exists. Otherwise SoundFile stays unset and
                // a Warning is added, but the action is still returned.
                if (eventPlaySound.SoundFile.StartsWith(ImageSite.UpdateMemory))
                {
                    newAction.SoundFile = Path.GetFileName(eventPlaySound.SoundFile);
                }
                else if (File.Exists(eventPlaySound.SoundFile))
                {
                    newAction.SoundFile = eventPlaySound.SoundFile;
                }
                else
                {
                    migrationResult.AddMigrationNote(MigrationOption.Alerts, MigrationNoteType.Warning, 
                        ImageStream.ReduceMethod(115792));
                }
                return newAction;
            }
            else if (legacyEvent is LegacyAlertSettings.EventSendEmail)
            {
                var eventSendEmail = legacyEvent as LegacyAlertSettings.EventSendEmail;
                // The subject goes through ProjectLoader.TestDirectory while both bodies, HTML and
                // plain text, go through ProjectLoader.LoadBitmap. The recipient is copied
                // unchanged.
                var newAction = new Seldevel.Alerts.Actions.SendEmail
                {
                    StateTrigger = ToStateTrigger(eventSendEmail.NotificationType),
                    ActionType = new SendEmail().TypeID,
                    Name = new SendEmail().TypeName,
                    SendEmailTo = eventSendEmail.EMailAddress,
                    EmailSubjectTemplate = ProjectLoader.TestDirectory(eventSendEmail.EMailSubject),
                    EmailBodyTemplate = ProjectLoader.LoadBitmap(eventSendEmail.EMailHTML),
                    EmailTextBodyTemplate = ProjectLoader.LoadBitmap(eventSendEmail.EMailBody)
                };
                return newAction;
            }
            else if (legacyEvent is LegacyAlertSettings.EventTrayNotification)
            {
                var trayNotification = legacyEvent as LegacyAlertSettings.EventTrayNotification;
                // ChangeTray and TrayPopup map directly onto ChangeIconRed and ShouldPopupMessage.
                // The popup text goes through ProjectLoader.TestDirectory like the other
                // templates.
                var newAction = new Seldevel.Alerts.Actions.TrayNotification
                {
                    StateTrigger = ToStateTrigger(trayNotification.NotificationType),
                    ActionType = new TrayNotification().TypeID,
                    Name = new TrayNotification().TypeName,
                    ChangeIconRed = trayNotification.ChangeTray,
                    ShouldPopupMessage = trayNotification.TrayPopup,
                    PopupMessageTemplate = ProjectLoader.TestDirectory(trayNotification.PopupText)
                };
                return newAction;
            }

            // Reached for any EventSupported subtype not listed above. The caller skips the null
            // and adds no note.
            return null;
        }
    }
}
