/*
 * Builds a navigation tree of configuration pages from the loaded settings and the license mode,
 * and renders the selected node's page into PlotGrid through an HTML render context with script
 * bindings. Each tree node carries a TreeNodeInfo holding the page id and, for configuration
 * nodes, the engine and client configuration entries. Selecting a node runs LoadPage, which points
 * the settings aliases at that configuration's index before rendering. A context menu on
 * configuration nodes stores the node in mi_selectedInfoContext, and the add, remove, move and
 * clone handlers act on it and then rebuild the whole tree. _navigation keeps the last page that
 * loaded without error, so a ping type change can reload it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IxdaRex.WPF;

namespace IxdaRex
{
    public partial class ConnectionTree : System.Windows.Window
    {
        /// <summary>
        /// Static, so it is read from resources once and shared by every ConnectionTree window; it
        /// is the stylesheet passed to each page's HtmlRenderContext.
        /// </summary>
        static readonly string MasterCss = ScreenResources.Resources.GetString("template.config.css", true);

        /// <summary>
        /// Rebuilds the navigation tree from the current settings and license
        /// </summary>
        void ReloadTree()
        {
            // Every rebuild starts from an empty tree, so nodes built from the previous settings
            // state are discarded.
            treeView.Items.Clear();

            // topWorry holds the client configurations and configs the engine configurations;
            // pairs are matched by ID in the Professional branch and by position 0 elsewhere.
            var topWorry = viewModel.Settings.GetSetting("Configurations");
            var configs = viewModel.Settings.GetSetting("ServerSettings.Configurations");

            bool showCloud = viewModel.Settings.GetSetting("CloudServerSettings.IsMagnetoClient").GetValue<bool>();
            bool disableEditing = viewModel.Settings.GetSetting("CloudServerSettings.IsSentinelClient").GetValue<bool>();
            // Makes the first engine configuration current before any node is selected; this and
            // the other Children[0] reads need at least one configuration in each list.
            viewModel.CurrentConfigMeta = configs.Children[0] as MetaUI.MetaSetting;
            // Three layouts: Free gets the first configuration's basic page, Professional gets one
            // subtree per configuration, and any other mode gets a flat list for the first
            // configuration.
            if (MainWindow.Instance.License.EffectiveMode == Seldevel.Licensing.LicenseStatusMode.Free)
            {
                treeView.Items.Add(new TreeViewItem()
                {
                    Header = "Basic Configuration",
                    DataContext = new TreeNodeInfo()
                    {
                        page = "menu.config.basic",
                            configMeta = configs.Children[0] as MetaUI.MetaSetting,
                            configTargetsMeta = topWorry.Children[0] as MetaUI.MetaSetting
                    }
                });
        
                // In Free mode the cloud node is labelled unavailable but still opens the same
                // page id as the Magneto node below.
                if (showCloud)
                {
                    int cloudItem = treeView.Items.Add(new TreeViewItem()
                    {
                        Header = "Cloud Connect (unavailable)",
                        DataContext = new TreeNodeInfo() { page = "#magnetoConfig" }
                    });
                }
            }
            else
            {
                // These nodes carry only a page id, so LoadPage clears the configuration aliases
                // when they are shown.
                int defaultConfig = treeView.Items.Add(new TreeViewItem()
                {
                    Header = "Default configuration",
                    DataContext = new TreeNodeInfo() { page = "menu.config.default" }
                });
                int unknownPing = treeView.Items.Add(new TreeViewItem()
                {
                    Header = "Unknown ping",
                    DataContext = new TreeNodeInfo() { page = "menu.config.unknown-ping" }
                });
                // Built detached and only added to the tree if at least one child ends up in it.
                var sentryGroup = new TreeViewItem()
                {
                    Header = "Sentry Groups",
                    IsExpanded = true,
                    DataContext = new TreeNodeInfo() { page = "menu.sentries" }
                };
                // Cloud Connect is offered only outside a trial and only when the license enables
                // it.
                if (!MainWindow.Instance.License.ActiveTrial)
                {
                    if (MainWindow.Instance.License.IsCloudConnectEnabled())
                    {
                        int cloudItem = sentryGroup.Items.Add(new TreeViewItem() 
                                                              { 
                                                                  Header = "Cloud Connect",
                                                                  DataContext = new TreeNodeInfo() { page = "#connectTab" }
                                                              });
                    }
                }
                if (showCloud)
                {
                    int magnetoItem = sentryGroup.Items.Add(new TreeViewItem()
                    {
                        Header = "Magneto",
                        DataContext = new TreeNodeInfo() { page = "#magnetoConfig" }
                    });
                }
                if (MainWindow.Instance.License.EffectiveMode == Seldevel.Licensing.LicenseStatusMode.Professional)
                {
                    // The order of Add calls fixes the display order: Default configuration,
                    // Unknown ping, Multiple Configurations, Sentry Groups, then one subtree per
                    // configuration.
                    int newConfig = treeView.Items.Add(new TreeViewItem()
                    {
                        Header = "Multiple Configurations",
                        DataContext = new TreeNodeInfo() { page = "menu.config.newconfig" }
                    });
                    if (sentryGroup.Items.Count > 0)
                    {
                        int outline = treeView.Items.Add(sentryGroup);
                    }
                    // Walks the engine list in its own order; each subtree takes its header from
                    // the client entry with the same ID.
                    foreach (MetaUI.MetaSetting config in configs.Children)
                    {
                        string configID = config["ID"].ValueStr;
                        // x is the client configuration whose ID matches this config. If none matches,
                        // x is null and x["Name"] below throws.
                        MetaUI.MetaSetting x = (from md in topWorry.Children where md["ID"].ValueStr == configID select md).FirstOrDefault();
                        // Declared outside the initializer so the OnChange lambda below can
                        // capture this iteration's node.
                        TreeViewItem configBase;
                        int configIndex = treeView.Items.Add(configBase = new TreeViewItem()
                                                              {
                                                                  Header = x["Name"].Value,
                                                                  IsExpanded = true,
                                                                  DataContext = new TreeNodeInfo() { page = "menu.config", configMeta = config, configTargetsMeta = x }
                                                              });

                        int basicIndex = configBase.Items.Add(new TreeViewItem()
                                                      {
                                                          Header = "Basic Configuration",
                                                          DataContext = new TreeNodeInfo() { page = "menu.config.basic", configMeta = config, configTargetsMeta = x }
                                                      });

                        // showUnAve makes LoadPage pass a PingType request parameter for this
                        // page.
                        int sentryIndex = configBase.Items.Add(new TreeViewItem()
                        {
                            Header = "Sentries",
                            DataContext = new TreeNodeInfo() { page = "menu.config.sentries", configMeta = config, configTargetsMeta = x, showUnAve = true }
                        });


                        // Keeps the subtree header in step when the configuration's Name is edited
                        // on a page, without a rebuild.
                        x["Name"].OnChange += (MetaUI.MetaSetting setting) => { configBase.Header = setting.ValueStr; };
                    }
                }
                else {
                    // Modes other than Free and Professional get no per-configuration subtrees;
                    // both nodes below are bound to the first configuration.
                    if (sentryGroup.Items.Count > 0)
                    {
                        int outline = treeView.Items.Add(sentryGroup);
                    }
                    treeView.Items.Add(new TreeViewItem()
                                    {
                                        Header = "Basic Configuration",
                                        DataContext = new TreeNodeInfo() { page = "menu.config.basic", configMeta = configs.Children[0] as MetaUI.MetaSetting, configTargetsMeta = topWorry.Children[0] as MetaUI.MetaSetting}
                                    });

                    // Unlike the "Unknown ping" node above, this one opens the sentries page with
                    // showUnAve set, scoped to the first configuration.
                    treeView.Items.Add(new TreeViewItem()
                    {
                        Header = "Unknown Ping",
                        DataContext = new TreeNodeInfo() { page = "menu.config.sentries", configMeta = configs.Children[0] as MetaUI.MetaSetting, configTargetsMeta = topWorry.Children[0] as MetaUI.MetaSetting, showUnAve = true}
                    });

                }
            }
        }

        /// <summary>
        /// Opens the menu only for nodes tied to a client configuration, which includes Basic
        /// Configuration and Sentries nodes as well as configuration roots.
        /// </summary>
        private void treeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                if (((e.Source as TreeViewItem).DataContext is TreeNodeInfo))
                {
                    TreeNodeInfo celTree = ((e.Source as TreeViewItem).DataContext as TreeNodeInfo);
                    if (celTree.configTargetsMeta != null)
                    {
                        // Kept for the mi*_Click handlers, which run after the menu has opened.
                        mi_selectedInfoContext = celTree;
                        UpdateMenuContext(celTree);
                        return;
                    }
                }
            }

            //if a menu doesnt open, we want to cancel it out
            e.Handled = true;
        }


        /// <summary>
        /// Menu items are addressed by fixed position, so reordering configHandleMenu in XAML
        /// changes which item each view-model check enables; positions 0 and 1 are left as they
        /// are.
        /// </summary>
        void UpdateMenuContext(TreeNodeInfo info)
        {
            ContextMenu mKwl = (ContextMenu)FindResource("configHandleMenu");
            (mKwl.Items[2] as System.Windows.Controls.MenuItem).IsEnabled = viewModel.CanRemoveConfig(info.configTargetsMeta);
            (mKwl.Items[3] as System.Windows.Controls.MenuItem).IsEnabled = viewModel.CanMoveConfigUp(info.configTargetsMeta);
            (mKwl.Items[4] as System.Windows.Controls.MenuItem).IsEnabled = viewModel.CanMoveConfigDown(info.configTargetsMeta);
        }

        #region configuration
        /// <summary>
        /// Works without a selected node; the tree is rebuilt so the new configuration gets its own
        /// subtree.
        /// </summary>
        private void miNew_Click(object sender, RoutedEventArgs e)
        {
            var newconf = viewModel.CreateNewConfig();
            ReloadTree();
        }
        /// <summary>
        /// Configurations are identified by the ID of the client entry; nothing happens unless the
        /// menu was opened on a configuration node.
        /// </summary>
        private void miRemove_Click(object sender, RoutedEventArgs e)
        {
            if (mi_selectedInfoContext != null)
            {
                viewModel.RemoveConfigID(mi_selectedInfoContext.configTargetsMeta["ID"].ValueStr);
                ReloadTree();
            }
        }

        private void miMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (mi_selectedInfoContext != null)
            {
                viewModel.MoveConfigUp(mi_selectedInfoContext.configTargetsMeta["ID"].ValueStr);
                ReloadTree();
            }
        }

        private void miMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (mi_selectedInfoContext != null)
            {
                viewModel.MoveConfigDown(mi_selectedInfoContext.configTargetsMeta["ID"].ValueStr);
                ReloadTree();
            }
        }

        private void miClone_Click(object sender, RoutedEventArgs e)
        {
            if (mi_selectedInfoContext != null)
            {
                viewModel.CloneConfigID(mi_selectedInfoContext.configTargetsMeta["ID"].ValueStr);
                ReloadTree();
            }
        }
        #endregion

        /// <summary>
        /// Settings are written to storage here, before the dialog result is set.
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.Save();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Selecting the first node raises SelectedItemChanged, which loads its page; every branch
        /// of ReloadTree adds at least one top-level node.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((TreeViewItem)treeView.Items[0]).IsSelected = true;
        }

        /// <summary>
        /// Starts fetching the link, shows progress bound to that task, then opens a dialog whose
        /// text box receives the link once it loads, closing this window at that point. As async
        /// void, an exception from the awaited task is raised on the dispatcher rather than
        /// returned.
        /// </summary>
        private async void InstallSentinelDriver()
        {
            Task<string> linkTask = MainWindow.Instance.PingServer.GetAutoSentinelConfigLink();
            GroupHelper.UpdateMemory("Retrieving the Sentry Driver download link...", linkTask, this, null, TimeSpan.FromMilliseconds(500), true, null, false, null).Close();

            var linkWindow = new SolutionEventArgs(string.Empty);
            // The link is awaited before ShowDialog, so it is already known when the Loaded
            // handler runs.
            string link = await linkTask;

            linkWindow.Loaded += (object sender, RoutedEventArgs e) =>
            {
                linkWindow.keywordsTextBox.AppendText(link);
                this.Close();
            };

            linkWindow.ShowDialog();
        }

        /// <summary>
        /// Prompts for license text with a message that includes the machine and user names; empty
        /// or whitespace input cancels, otherwise the trimmed text is sent, progress is shown until
        /// the result arrives, and the result is displayed before this window closes.
        /// </summary>
        private async void EnterMagnetoLicense()
        {
            var magnetoLicenseText = AspectScope.LoadConnection(string.Format("While the Sentry Driver is not required, it does aid in accuracy, dispatching, and travel ping targeting. A valid license must be installed prior to activating the Sentry Driver in the configuration options.\n\nIf you wish to purchase a license or receive more information, go to https://www.sentry.example/?machP={0}&machU={1}",
                                                                    System.Environment.MachineName, System.Environment.UserName).Trim());
            if (string.IsNullOrWhiteSpace(magnetoLicenseText))
            {
                return;
            }

            var magnetoLicenseEnableResult = MainWindow.Instance.PingServer.EnableMagnetoFromLicense(magnetoLicenseText.Trim());
            GroupHelper.UpdateMemory("Please wait while the Sentry Driver is activated!", magnetoLicenseEnableResult, this, null, TimeSpan.FromMilliseconds(500), true, null, false, null);
            var magnetoLicenseEnable = await magnetoLicenseEnableResult;

            MessageBox.Show(magnetoLicenseEnable);
            this.Close();
        }

        /// <summary>
        /// Builds an exception bundle, writes it to a file, then opens a ticket window owned by
        /// this one with a note saying where the report came from.
        /// </summary>
        private void OpenSupportTicket()
        {
            var bundle = MainWindow.Instance.PingServer.CreateSupportTicketExceptionBundle();
            MainWindow.ExceptionHandler.GenerateFile(bundle, true);
            var ticketWindow = new ResourceScope(bundle, MainWindow.ExceptionHandler) { Owner = this };
            ticketWindow.txtCustomData.AppendText("Issue reported from the configuration window.");
            ticketWindow.ShowDialog();
        }

        /// <summary>
        /// Set when the context menu opens on a configuration node and cleared after it closes;
        /// null makes the menu handlers do nothing.
        /// </summary>
        private TreeNodeInfo mi_selectedInfoContext = null;
        /// <summary>
        /// Last node whose page loaded without an exception; ReloadCurrentPage reloads it when the
        /// ping type changes.
        /// </summary>
        private TreeNodeInfo _navigation = null;


        /// <summary>
        /// Non-TreeViewItem values, such as null, are ignored. If LoadPage throws, the previous
        /// item is selected again, which raises this event and reloads its page, and then the
        /// exception is rethrown.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeNodeInfo navigation = null;
            if (e.NewValue is TreeViewItem)
            {
                navigation = (TreeNodeInfo)((TreeViewItem)e.NewValue).DataContext;
            }
            else
            {
                return;
            }


            try
            {
                LoadPage(navigation);
                // Assigned only after a successful load, so _navigation never points at a page
                // that failed.
                _navigation = navigation;
            }
            catch
            {
                if (e.OldValue is TreeViewItem)
                {
                    ((TreeViewItem)e.OldValue).IsSelected = true;
                }
                throw;
            }
        }



        private void treeView_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            // The menu closes before the clicked item's Click runs (queued at Render priority), so
            // the captured node is cleared after it, at Background priority; the mi*_Click handlers
            // still do nothing unless the menu was opened on a configuration node.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() => mi_selectedInfoContext = null));
        }

        /// <summary>
        /// page is the id sent to the screen service; configMeta is the engine configuration and
        /// configTargetsMeta the matching client configuration; showUnAve asks LoadPage to add a
        /// PingType parameter.
        /// </summary>
        private class TreeNodeInfo
        {
            public String page;
            public MetaUI.MetaSetting configMeta;
            public MetaUI.MetaSetting configTargetsMeta;
            public HtmlRenderContext objectValue;
            public bool showUnAve;

        }


        /// <summary>
        /// The PingTypeChanged handler is detached while loading so that SetInitialPingType cannot
        /// trigger a reload of the page being built; the finally block reattaches it even when
        /// loading fails, keeping exactly one subscription.
        /// </summary>
        private void LoadPage(TreeNodeInfo node)
        {
            viewModel.PingTypeChanged -= OnPingTypeChanged;

            try
            {
                if (node == null)
                {
                    throw new Exception("Please select a page to load in the tree");
                }

                ScreenService.IScreenResponse generator = null;
                // Nodes without a configuration keep the previously current one.
                if (node.configMeta != null)
                {
                    viewModel.CurrentConfigMeta = (node.configMeta);
                }

                // RequestParams is an ExpandoObject written through its dictionary interface;
                // DisableSentryEdit is always set, PingType only for showUnAve nodes.
                var eparams = new ContextConverter() { Page = node.page, RequestParams = new System.Dynamic.ExpandoObject() };
                if (node.showUnAve)
                {
                    // The initial ping type is set before it is read, while the change handler is
                    // detached.
                    viewModel.SetInitialPingType();
                    ((IDictionary<String, object>)eparams.RequestParams)["PingType"] = this.viewModel.GetPingType();
                }

                var disableSentryEditData = viewModel.Settings.GetSetting("CloudServerSettings.IsSentinelClient").GetValue<bool>();

                ((IDictionary<String, object>)eparams.RequestParams)["DisableSentryEdit"] = disableSentryEditData;

                generator = MainWindow.Instance.ScreenService.GetPage(eparams);

                if ((node.configMeta != null) && (node.configTargetsMeta != null))
                {
                    // Found by reference in the client list. Example: a node for the second client
                    // entry gives index 1, so the aliases become ServerSettings.Configurations[1]
                    // and Configurations[1]. An entry no longer in the list throws, and the
                    // selection reverts.
                    int index = viewModel.Settings["Configurations"].Children.IndexOf(node.configTargetsMeta);
                    if (index < 0)
                    {
                        throw new Exception("Configuration " + node.configTargetsMeta["Name"].Value + " is missing. This bug happened in deeeeeeeps");
                    }

                    // The aliases point at the index in the client's "Configurations" and reuse that
                    // same index for the engine's, so both lists must stay in the same order; otherwise
                    // a page would edit one configuration's settings against another's targets.
                    viewModel.Settings.Aliases["configMeta"] = "ServerSettings.Configurations[" + index + "]";
                    viewModel.Settings.Aliases["configTargetsMeta"] = "Configurations[" + index + "]";
                }
                else
                {
                    // Dropping both aliases stops a page without a configuration from editing one
                    // left over from an earlier page.
                    viewModel.Settings.Aliases.Remove("configMeta");
                    bool res = viewModel.Settings.Aliases.Remove("configTargetsMeta");
                }

                // The old page is cleared before the null check, so a null generator leaves the
                // area empty.
                PlotGrid.Children.Clear();
                if (generator == null)
                {
                    return;
                }
                var sv = new System.Windows.Controls.ScrollViewer();
                sv.VerticalAlignment = VerticalAlignment.Top;
                int generateIndex = PlotGrid.Children.Add(sv);

                // A new context and script engine are made for every page load, exposing the six
                // binding types listed.
                var context = new HtmlRenderContext(sv, MasterCss, "config") { RootClass = "WorryOutline", FontSize = 12, 
                    JSEngine = new ProcessProvider(null, 
                    new Type[]
                    { 
                        typeof(ScriptBindings.HostApi),
                        typeof(ScriptBindings.ConfigApi),
                        typeof(ScriptBindings.TargetApi),
                        typeof(ScriptBindings.NetworkApi),
                        typeof(ScriptBindings.LicenseApi),
                        typeof(ScriptBindings.UiApi)
                    }, false) };

                // Test results are awaited and shown in a message box; the handlers belong to this
                // render context only.
                context.Actions.TestMagnetoRequested += async (string target) =>
                {
                    MessageBox.Show(await MainWindow.Instance.PingServer.TestMagnetoConfiguration(target));
                };
                context.Actions.TestSentinelRequested += async (string target) =>
                {
                    MessageBox.Show(await MainWindow.Instance.PingServer.TestSentinelConfiguration(target));
                };

                context.Actions.InstallDriverRequested += InstallSentinelDriver;
                context.Actions.LicenseRequested += EnterMagnetoLicense;
                context.Actions.SupportRequested += OpenSupportTicket;

                // Objects are exposed to page scripts under these names; HOSTPATTERN is a
                // function, so scripts read the template current at call time.
                context.JSEngine.ReduceMethod("adminReportDir", viewModel);
                context.JSEngine.ReduceMethod("adminReportFile", viewModel.Settings);
                context.JSEngine.ReduceMethod("traitTree", viewModel.TraitTree);
                context.JSEngine.ReduceMethod("adminReportFileRoot", viewModel.TraitTree.Root);
                context.JSEngine.ReduceMethod("LICENSEINFO", MainWindow.Instance.License);
                context.JSEngine.ReduceMethod("MAIN", MainWindow.Instance);
                context.JSEngine.ReduceMethod("HOSTPATTERN", new Func<string>(GetPingTypeTemplate));

                // Relative names are resolved under the adminReportFile resource folder; for
                // example, "a.js" becomes "adminReportFile\a.js" on Windows.
                context.ResolveFile = file => ScreenResources.Resources.GetString(Path.Combine("adminReportFile", file), true);

                //now we call the render engine
                context.Render(generator.HTML);
            }
            finally
            {
                viewModel.PingTypeChanged += OnPingTypeChanged;
            }
        }

        /// <summary>
        /// Deferred through the dispatcher so the reload runs after the code raising the change has
        /// finished, not inside it.
        /// </summary>
        private void OnPingTypeChanged(String pingType)
        {
            Dispatcher.BeginInvoke(new System.Action(ReloadCurrentPage));
        }

        /// <summary>
        /// Does nothing until some page has loaded successfully.
        /// </summary>
        private void ReloadCurrentPage()
        {
            if (_navigation != null)
            {
                LoadPage(_navigation);
            }
        }

        /// <summary>
        /// Reads the view model's template each time it is called rather than once.
        /// </summary>
        String GetPingTypeTemplate()
        {
            return (viewModel.PingTypeTemplate);
        }
    }
}
