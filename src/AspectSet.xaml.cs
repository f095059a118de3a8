/*
 * Builds a window that lists legacy settings as migration categories, one ImageType per category:
 * e-mail, web server, general, named configurations, alerts, history, workspace, scripts and
 * unidentified sections. The constructor does all of the filling once. It looks each category up
 * in the settings sequence, skips it when absent, otherwise gives it a caption and detail lines,
 * and appends it to MigrationItems through AddMigrationItems. AddSettingDetails sends each entry
 * Level to a different ImageType call, so the levels a caller passes decide which lines appear. On
 * import, the per-category fields are read back through IsSelected to build the MigrationOption
 * list handed to the conversion task, and its result opens a follow-up window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxdaRex.WPF.LegacyMigrations;
using static IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings;
using static IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos;
using EMail = IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos.EMail;

namespace IxdaRex
{
    /// <summary>
    ///     Interaction logic for AspectSet.xaml
    /// </summary>
    public partial class AspectSet : Window
    {
        /// <summary>
        /// Each category keeps its item in a field so buttonImport_Click can read its selection
        /// later; a field stays null when its category was absent from the settings.
        /// </summary>
        private ImageType emailItem;
        private ImageType webServerItem;
        private ImageType generalItem;
        private ImageType namedConfigsItem;
        private ImageType alertsItem;
        private ImageType historyItem;
        private ImageType workspaceItem;
        private ImageType scriptsItem;
        private ImageType unknownItem;
        /// <summary>
        /// Kept for the import and feedback handlers, which pass the same sequence on to
        /// FileAttribute.UpdateMemory, BookmarkContext and ClientDictionary.ReduceMethod.
        /// </summary>
        private IEnumerable<QueueAttribute> settings;

        private ObservableCollection<ImageType> migrationItems = new ObservableCollection<ImageType>();

        /// <summary>
        /// Categories are appended in the order the code below runs, so e-mail is always listed
        /// first and unidentified settings last.
        /// </summary>
        public AspectSet(IEnumerable<QueueAttribute> legacySettings)
        {
            settings = legacySettings;
            InitializeComponent();

            // A null result means the section is not present and the whole category is skipped.
            var email = ImageToken.ReduceMethod<EMail>(settings);
            if (email != null)
            {
                emailItem = new ImageType {MigrationCaption = "E-mail"};
                emailItem.UpdateMemory("Enabled", ConditionStream.keywordsList);
                // Only versionLength and userData entries are listed here; keywordsList and
                // pathHandle entries of this section get no "Will migrate" line.
                AddSettingDetails(email,
                    emailItem, ActionEditor.versionLength, ActionEditor.userData);
                AddMigrationItems(emailItem);
            }

            var httpServer = ImageToken.ReduceMethod<HTTPServer>(settings);
            if (httpServer != null)
            {
                webServerItem = new ImageType {MigrationCaption = "Web Server"};
                webServerItem.UpdateMemory("Enabled", ConditionStream.keywordsList);
                AddSettingDetails(httpServer,
                    webServerItem, ActionEditor.versionLength, ActionEditor.userData);
                AddMigrationItems(webServerItem);
            }

            var graph = ImageToken.ReduceMethod<Graph>(settings);
            var inet = ImageToken.ReduceMethod<Internet>(settings);
            var pos = ImageToken.ReduceMethod<Position>(settings);
            var samp = ImageToken.ReduceMethod<Samples>(settings);
            var summ = ImageToken.ReduceMethod<Summary>(settings);
            // Null lookups are filtered out, so only the present sections among these five remain;
            // the Where query is lazy and is re-run by each Any, Sum and foreach below.
            var generalSettings = new QueueAttribute[] {graph, inet, pos, samp, summ}.Where(s => s != null);
            // Counts non-ignored keywordsList and pathHandle entries across all present sections.
            // For example, Graph with three keywordsList entries (one Ignored) plus Summary with
            // one pathHandle entry gives 2 + 1 = 3, shown as "3 setting(s) will be migrated".
            var migratedGeneralSettings = generalSettings.Sum(s => s.ReduceMethod.Count(
                p => (p.Level == ActionEditor.keywordsList || p.Level == ActionEditor.pathHandle) && !p.Ignored));
            if (generalSettings.Any())
            {
                // The item also appears when the count is zero but some section passes
                // HasSettingsToMigrate, which looks at pathHandle or versionLength entries; in
                // that case CanMigrate below is false.
                if (migratedGeneralSettings > 0 || generalSettings.Any(HasSettingsToMigrate))
                {
                    generalItem = new ImageType {MigrationCaption = "General Settings"};
                    if (migratedGeneralSettings > 0)
                    {
                        generalItem.UpdateMemory(string.Format("{0} setting(s) will be migrated",
                            migratedGeneralSettings), ConditionStream.keywordsList);
                    }
                    // Selectability rests only on the counted entries, not on the
                    // HasSettingsToMigrate result.
                    generalItem.CanMigrate = migratedGeneralSettings > 0;
                    foreach (var setting in generalSettings)
                    {
                        AddSettingDetails(setting, generalItem, ActionEditor.versionLength, ActionEditor.userData);
                    }
                    AddMigrationItems(generalItem);
                }
            }

            // Unlike the single-section lookups above, this takes every NamedConfiguration, so one
            // item collects lines for several configs.
            var namedConfigs = settings.OfType<NamedConfiguration>();
            if (namedConfigs.Any())
            {
                namedConfigsItem = new ImageType {MigrationCaption = "Named Configurations"};
                foreach (var namedConfig in namedConfigs)
                {
                    var configProps = namedConfig.ReduceMethod.Count(
                        p => (p.Level == ActionEditor.keywordsList || p.Level == ActionEditor.pathHandle) && !p.Ignored);
                    // The summary line is added only for configs with at least one counted entry;
                    // a config with none still gets its userData and versionLength lines.
                    if (configProps > 0)
                    {
                        namedConfigsItem.UpdateMemory(string.Format("Config '{0}' with {1} settings", namedConfig.Name,
                            configProps),
                            ConditionStream.keywordsList);
                    }
                    AddSettingDetails(namedConfig, namedConfigsItem, ActionEditor.userData);

                    foreach (
                        var change in
                            namedConfig.ReduceMethod.Where(p => p.Level == ActionEditor.versionLength && !p.Ignored))
                    {
                        var extraCaption = string.Format("{0}, {1}", namedConfig.Name, change.Name);
                        if (!string.IsNullOrEmpty(change.Description))
                        {
                            // The description, prefixed by a newline and arrow, goes to
                            // PackageConverter.ReduceMethod together with the caption, and its
                            // result replaces the caption.
                            extraCaption= PackageConverter.ReduceMethod(extraCaption, string.Format("\n→ {0}", change.Description));
                        }
                        namedConfigsItem.LoadPackage(extraCaption, change.Link);
                    }
                }
                AddMigrationItems(namedConfigsItem);
            }

            var alerts = settings.OfType<Alert>();
            if (alerts.Any())
            {
                var alertTargets =
                    ImageToken.ReduceMethod<AlertTargets>(settings);
                var latencyAlerts = alerts.OfType<AlertWithLatencyCondition>();
                var alertsWithUnsupportedCondition = alerts.OfType<AlertWithUnsupportedCondition>();

                // The category is selectable only when at least one latency alert has at least one
                // EventSupported event; alerts with unsupported conditions never make it
                // selectable.
                alertsItem = new ImageType
                {
                    MigrationCaption = "Alerts",
                    CanMigrate = latencyAlerts.Any(a => a.Events.OfType<EventSupported>().Any())
                };

                // Each alert whose condition is unsupported gets a line naming its ConditionType,
                // plus its userData details.
                foreach (var alert in alertsWithUnsupportedCondition)
                {
                    alertsItem.LoadPackage(string.Format("{0} uses unsupported condition '{1}'", alert.Name,
                        alert.ConditionType), ConditionStream.keywordsList);
                    AddSettingDetails(alert, alertsItem, ActionEditor.userData);
                }

                foreach (var alert in latencyAlerts)
                {
                    AddSettingDetails(alert, alertsItem, ActionEditor.userData);
                    var supportedEvents = alert.Events.OfType<EventSupported>();
                    // The summary line appears only for alerts with supported events. Alert "Ping"
                    // with 2 supported events and 1 mask association yields "Ping, 2 active
                    // event(s)", with the masked-target count added through
                    // PackageConverter.ReduceMethod.
                    if (supportedEvents.Any())
                    {
                        var extraCaption = string.Format("{0}, {1} active event(s)", alert.Name,
                            supportedEvents.Count());
                        if (alert.GlobalMaskAssociations.Any())
                            extraCaption = PackageConverter.ReduceMethod(extraCaption, string.Format(", {0} masked target(s)", alert.GlobalMaskAssociations.Count
                                ));
                        alertsItem.UpdateMemory(extraCaption, ConditionStream.keywordsList);
                        foreach (var _event in supportedEvents)
                        {
                            AddSettingDetails(_event, alertsItem, ActionEditor.userData);

                            // Actions are the event's non-ignored versionLength and pathHandle
                            // entries; pathHandle ones are labelled "Local Action" and
                            // versionLength ones "Remote Action".
                            foreach (
                                var action in
                                    _event.ReduceMethod.Where(p => (p.Level == ActionEditor.versionLength || p.Level == ActionEditor.pathHandle) && !p.Ignored))
                            {
                                // The alert name is argument {4} but is printed first, and {3} is
                                // either empty or the newline-and-arrow description. A pathHandle
                                // action "Beep" on event type "Down" of alert "Ping", with no
                                // description, gives "Alert 'Ping', Local Action, Down: Beep".
                                var fullCaption = string.Format(@"Alert '{4}', {0}, {1}: {2}{3}",
                                    action.Level == ActionEditor.pathHandle ? "Local Action" : "Remote Action",
                                    _event.EventTypeName, action.Name,
                                    string.IsNullOrEmpty(action.Description)
                                        ? ""
                                        : string.Format("\n→ {0}", action.Description),
                                    alert.Name);
                                alertsItem.LoadPackage(fullCaption, action.Link);
                            }
                        }
                    }
                    // Unsupported and not-migrated events are listed for every latency alert,
                    // whether or not it also had supported events.
                    foreach (var unsupportedEvent in alert.Events.OfType<EventUnsupported>())
                    {
                        AddSettingDetails(unsupportedEvent, alertsItem, ActionEditor.userData);
                        var caption = string.Format("Alert '{1}' has {0}, but this event is no longer supported",
                            unsupportedEvent.EventTypeName, alert.Name);
                        alertsItem.LoadPackage(caption, ConditionStream.keywordsList);
                    }
                    foreach (var notMigrated in alert.Events.OfType<EventNotMigrated>())
                    {
                        AddSettingDetails(notMigrated, alertsItem, ActionEditor.userData);
                        var caption = string.Format("Alert '{1}' has {0}, but it cannot be migrated",
                            notMigrated.EventTypeName, alert.Name);
                        // Not-migrated events pass the event's own MigrationLink, whereas
                        // unsupported events pass ConditionStream.keywordsList.
                        alertsItem.LoadPackage(caption, notMigrated.MigrationLink);
                    }
                }
                AddMigrationItems(alertsItem);
            }

            var history = ImageToken.ReduceMethod<History>(settings);
            if (history != null)
            {
                historyItem = new ImageType {MigrationCaption = "Target History"};
                AddSettingDetails(history, historyItem, ActionEditor.userData);

                // The summary shows the number of history Items; only userData entries of this
                // section are detailed.
                historyItem.UpdateMemory(string.Format("Contains {0} addresses", history.Items.Count), ConditionStream.keywordsList);
                AddMigrationItems(historyItem);
            }

            var workspace = ImageToken.ReduceMethod<Workspace>(settings);
            // A workspace section is listed only when ShouldImportWorkspace returns true.
            if (workspace != null && workspace.ShouldImportWorkspace())
            {
                // An unreadable workspace is still listed but cannot be selected, and its
                // target-count line is left out.
                workspaceItem = new ImageType {MigrationCaption = MigrationsResources.migration_workspace_caption, CanMigrate = !workspace.UnreadableFormat};
                if (!workspace.UnreadableFormat)
                {
                    workspaceItem.UpdateMemory(string.Format("Contains {0} targets", workspace.CurrentWorkspace),
                        ConditionStream.keywordsList);
                }
                AddSettingDetails(workspace,
                    workspaceItem, ActionEditor.versionLength, ActionEditor.userData);

                AddMigrationItems(workspaceItem);
            }

            var scripting = ImageToken.ReduceMethod<Scripting>(settings);
            if (scripting != null)
            {
                // With CanMigrate false, IsSelected can never pick this item, and
                // buttonImport_Click has no check for scriptsItem, so scripts are only reported.
                scriptsItem = new ImageType
                {
                    MigrationCaption = "Scripts",
                    CanMigrate = false,
                    ShouldMigrate = false
                };
                scriptsItem.cht.Text =
                    "The build-in script engine has been replaced by a plugin.\r\nDownload http://downloads.example/addons.php from the website\r\n";
                scriptsItem.ClearOutline("Once the plugin is installed and\r\nIxdaRex is restarted for the first time\r\nyour original scripts will appear in Script Editor");
                // Every script in the section gets a "will be imported" line, regardless of Level
                // or Ignored.
                foreach (var script in scripting.ReduceMethod)
                {
                    scriptsItem.LoadPackage(string.Format("{0} will be imported", script.Name), ConditionStream.keywordsList);
                }
                AddSettingDetails(scripting, scriptsItem, ActionEditor.userData);
                AddMigrationItems(scriptsItem);
            }

            var unknownSections = settings.OfType<UnknownSection>();
            if (unknownSections.Any())
            {
                // Like scripts, this item can never be selected; it only reports what was found.
                unknownItem = new ImageType
                {
                    MigrationCaption = "Unidentified Settings",
                    CanMigrate = false,
                    ShouldMigrate = false
                };
                unknownItem.cht.Text =
                    "Target Hotspots, Signature Selection, Application State and GUI preferences. These are still planned for migration.";

                foreach (var unknownSect in unknownSections)
                {
                    // Every entry is listed regardless of Ignored or Level, captioned
                    // "SectionName.SettingName", for example "Gui.Width", with any description
                    // added through PackageConverter.ReduceMethod.
                    foreach (var setting in unknownSect.ReduceMethod)
                    {
                        var fullCaption = string.Format("{0}.{1}", unknownSect.SectionName, setting.Name);
                        if (!string.IsNullOrEmpty(setting.Description))
                        {
                            fullCaption = PackageConverter.ReduceMethod(fullCaption, string.Format("\n→ {0}", setting.Description));
                        }
                        unknownItem.LoadPackage(fullCaption, setting.Link);
                    }
                    AddSettingDetails(unknownSect, unknownItem, ActionEditor.userData);
                }

                AddMigrationItems(unknownItem);
            }
        }

        /// <summary>
        /// Returns the same collection instance that AddMigrationItems appends to during
        /// construction.
        /// </summary>
        public ObservableCollection<ImageType> MigrationItems
        {
            get { return migrationItems; }
            private set { migrationItems = value; }
        }

        #region migratedSetting

        /// <summary>
        /// True when any non-ignored entry is at pathHandle or versionLength; a section with no
        /// entries gives false.
        /// </summary>
        private bool HasMigratableSettings(QueueAttribute section)
        {
            return section.ReduceMethod.Any(
                p => !p.Ignored && (p.Level == ActionEditor.pathHandle || p.Level == ActionEditor.versionLength));
        }

        /// <summary>
        /// Each Level group goes to its own ImageType call: keywordsList and pathHandle entries to
        /// UpdateMemory as "Will migrate", userData to ClearOutline as "Formerly", versionLength to
        /// LoadPackage as "will be migrated". Ignored entries are skipped, and the three blocks
        /// always run in this order whatever order the levels are passed in.
        /// </summary>
        private void AddSettingDetails(QueueAttribute section, ImageType item, params ActionEditor[] levels)
        {
            // Passing either keywordsList or pathHandle lists the entries of both levels together.
            if (levels.Contains(ActionEditor.keywordsList) || levels.Contains(ActionEditor.pathHandle))
            {
                foreach (var set in section.ReduceMethod.Where(
                    p => (p.Level == ActionEditor.keywordsList || p.Level == ActionEditor.pathHandle) && !p.Ignored))
                {
                    var caption = string.Format("Will migrate {0}", set.Name);
                    if (!string.IsNullOrEmpty(set.Description))
                    {
                        caption = PackageConverter.ReduceMethod(caption, string.Format("\n→ {0}", set.Description));
                    }
                    item.UpdateMemory(caption, set.Link);
                }
            }
            if (levels.Contains(ActionEditor.userData))
            {
                foreach (var prop in section.ReduceMethod.Where(p => p.Level == ActionEditor.userData && !p.Ignored))
                {
                    var caption = string.Format("Formerly '{0}'", prop.Name);
                    if (!string.IsNullOrEmpty(prop.Description))
                    {
                        caption = PackageConverter.ReduceMethod(caption, string.Format("\n→ {0}", prop.Description));
                    }
                    item.ClearOutline(caption, prop.Link);
                }
            }
            if (levels.Contains(ActionEditor.versionLength))
            {
                foreach (var setting in section.ReduceMethod.Where(p => p.Level == ActionEditor.versionLength && !p.Ignored))
                {
                    var caption = string.Format("{0} will be migrated", setting.Name);
                    if (!string.IsNullOrEmpty(setting.Description))
                    {
                        caption = PackageConverter.ReduceMethod(caption, string.Format("\n→ {0}", setting.Description));
                    }
                    item.LoadPackage(caption, setting.Link);
                }
            }
        }

        /// <summary>
        /// params lets each call site pass a single item; items are appended in argument order.
        /// </summary>
        private void AddMigrationItems(params ImageType[] items)
        {
            foreach (var t in items)
            {
                MigrationItems.Add(t);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Absent categories have null fields and give false; an item counts only when both
        /// CanMigrate and ShouldMigrate are true.
        /// </summary>
        bool IsSelected(ImageType item)
        {
            return (item != null && item.CanMigrate && (item?.ShouldMigrate ?? false));
        }

        /// <summary>
        /// Options are collected in a fixed order, one per selected category; scripts and
        /// unidentified settings have no option.
        /// </summary>
        async void buttonImport_Click(object sender, RoutedEventArgs e)
        {
            var shouldMigrate = new List<MigrationOption>();
            if (IsSelected(emailItem))
                shouldMigrate.Add(MigrationOption.Email);
            if (IsSelected(webServerItem))
                shouldMigrate.Add(MigrationOption.WebServer);
            if (IsSelected(generalItem))
                shouldMigrate.Add(MigrationOption.General);
            if (IsSelected(namedConfigsItem))
                shouldMigrate.Add(MigrationOption.NamedConfigs);
            if (IsSelected(alertsItem))
                shouldMigrate.Add(MigrationOption.Alerts);
            if (IsSelected(historyItem))
                shouldMigrate.Add(MigrationOption.TargetHistory);

            // The workspace section is looked up again and its readable format checked before its
            // option is added, not just the item's flags.
            if (IsSelected(workspaceItem))
            {
                var workSp = ImageToken.ReduceMethod<Workspace>(settings);
                if (workSp != null && workSp.ShouldImportWorkspace())
                {
                    if (!workSp.UnreadableFormat)
                    {
                        shouldMigrate.Add(MigrationOption.Workspace);
                    }
                }
            }

            // With nothing selected the window stays open and no conversion starts.
            if (shouldMigrate.Count == 0)
            {
                MessageBox.Show(this, "Nothing was selected.");
                return;
            }

            // When the ping server has any collectors, the truePinger text is inserted into the
            // confirmation message; otherwise an empty string takes its place.
            bool pingOn = WPF.MainWindow.Instance.PingServer.HasAnyCollectors();
            var pingMessage = string.Format(Properties.Resources.conversionConfirmation,
                pingOn
                    ? Properties.Resources.truePinger
                    : ""
                );

            if (MessageBox.Show(this, pingMessage, Properties.Resources.conversionConfirmationTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // The window is closed first. The conversion task is then started, given to
                // GroupHelper.UpdateMemory with the progress label and Owner, and awaited, and its
                // result opens BookmarkContext under the same Owner.
                Close();
                var task = FileAttribute.UpdateMemory(shouldMigrate, settings);
                var progressLabel = Properties.Resources.conversionProgressLabel;
                GroupHelper.UpdateMemory(progressLabel, task, Owner, null, default(TimeSpan), true, null, false, DiskLoader.Value);
                var result = await task;
                new BookmarkContext(result, shouldMigrate, settings) {Owner = Owner}.Show();
            }
        }


        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(string.Format("http://{0}{1}",
                Properties.Resources.WebsiteUrlString, e.Uri.OriginalString)));
            // Marks the navigation event as handled once the process has been started.
            e.Handled = true;
        }

        private void SubmitFeedback_Clicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Passes the owner window and the full legacy settings sequence to
            // ClientDictionary.ReduceMethod.
            ClientDictionary.ReduceMethod(Owner, settings, null, StoreQueueDeviceStream.keywordsList);
        }

        /// <summary>
        /// Used as a method group in the general-settings check; it gives the same result as
        /// HasMigratableSettings.
        /// </summary>
        bool HasSettingsToMigrate(QueueAttribute section)
        {
            return HasMigratableSettings(section);
        }
    }
}
