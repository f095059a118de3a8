/*
 * Hosts a scripted HTML page whose content, state and settings come from a screen service, and
 * connects that page's script engine back to this object. GetPage sends the current state to the
 * service and replaces local state, settings and trait tree with the response. It then passes
 * these values and a set of callbacks to the script engine under fixed names, runs the trait
 * scripts, and hands the HTML to ScriptedPage. DoAction sends state the same way but returns the
 * response body parsed as JSON. GetModalPage opens a second instance of this class in an overlay
 * and links it back through _popupParent. Calls made from inside that overlay copy
 * WorkingStateData and EditableSettings to the parent, which then does the navigation.
 */
using MetaUI;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using IxdaRex.WPF.TemplateEditor;
using ScreenService;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ExpandoObjectConverter = Newtonsoft.Json.Converters.ExpandoObjectConverter;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using LiteHtmlSharp.Wpf;
using Microsoft.Win32;
using System.IO;

namespace IxdaRex.WPF
{
    public partial class AlertScriptedPage : IResourceLoader
    {
        /// <summary>
        /// Set only on an instance created by GetModalPage. When it is non-null, GetPage and
        /// GetModalPage forward to the parent instead of loading here.
        /// </summary>
        private AlertScriptedPage _popupParent;
        IScreenService _screenService;
        IAlertPanel _panel;
        /// <summary>
        /// Comes from the constructor and is only reported through IsInModal; it is kept separately
        /// from _popupParent.
        /// </summary>
        private bool _createdAsPopup;
        /// <summary>
        /// The overlay most recently built by GetModalPage; GetPage clears it when it loads a page
        /// into this instance.
        /// </summary>
        private PaneFactory _popupWindow;

        /// <summary>
        /// Static, so it is read once and shared by every instance.
        /// </summary>
        private static readonly string MasterCss = ScreenResources.Resources.GetString(ScreenResources.Style.Mastercss, true);

        public AlertScriptedPage(IScreenService screenService, ScrollViewer canvas,  IAlertPanel panel, bool createdAsPopup = false)
        {
            _createdAsPopup = createdAsPopup;
            _panel = panel;
            _screenService = screenService;
            // Passes this instance as the IResourceLoader, so resource requests from the page go
            // to GetResourceBytes and GetResourceString.
            ScriptedPage = new BuilderEventArgs(canvas, MasterCss, this);
        }

        public IEnumerable<AlertTarget> AlertTargets { get; set; }
        public MetaSettings EditableSettings { get; set; }
        /// <summary>
        /// Reads WorkingStateData on each access, so writes through it land in whatever state
        /// object is current at that moment.
        /// </summary>
        public IDictionary<string, object> WorkStateDataDict => WorkingStateData;
        public ExpandoObject WorkingStateData { get; set; } = new ExpandoObject();
        public TraitTree TraitTree { get; set; }

        public string CurrentPageName { get; set; }
        public ExpandoObject CurrentParams { get; set; }
        public BuilderEventArgs ScriptedPage { get; private set; }
        public PaneFactory PopupWindow => _popupWindow;

        public byte[] GetResourceBytes(string resource)
        {
            return _screenService.GetBinaryResource(resource);
        }

        public string GetResourceString(string resource)
        {
            return _screenService.GetStringResource(resource);
        }

        /// <summary>
        /// Only the non-null or non-empty parts of the response replace local state, and only those
        /// are passed to the engine again. An action can therefore return just a result and leave
        /// the page state as it was.
        /// </summary>
        public ExpandoObject DoAction(string actionPage, ExpandoObject requestParams)
        {
            var context = new ContextConverter
            {
                Page = actionPage,
                WorkingStateData = WorkingStateData,
                EditableSettings = EditableSettings,
                RequestParams = requestParams
            };
            IScreenResponse screenResponse = _screenService.DoAction(context);
            // A missing response is treated as an error rather than an empty result.
            if (screenResponse == null)
                throw new Exception($"No screen response was returned by the DoAction for {actionPage}");
            if (screenResponse.WorkingStateData != null)
            {
                WorkingStateData = screenResponse.WorkingStateData;
                ScriptedPage.JSEngine.ReduceMethod("PageState", WorkingStateData);
            }
            if (screenResponse.EditableSettings != null)
            {
                EditableSettings = screenResponse.EditableSettings;
                ScriptedPage.JSEngine.ReduceMethod("PageSettings", EditableSettings);
            }
            if (!String.IsNullOrEmpty(screenResponse.SerializedTraits))
            {
                TraitTree = JsonConvert.DeserializeObject<TraitTree>(screenResponse.SerializedTraits);
                var jsTrait = ScriptedPage.JSEngine.ReduceMethod("TraitTree", TraitTree);
            }

            string json = screenResponse.HTML.Trim('\uFEFF', '\u200B');
            return
                JsonConvert.DeserializeObject<ExpandoObject>(json, new ExpandoObjectConverter());
        }

        /// <summary>
        /// Removes the overlay from the panel's parent, and refreshes that parent only when asked.
        /// Nothing happens if the panel has no parent.
        /// </summary>
        public void Close(bool refreshParent = false)
        {
            if (_panel.ParentPanel != null)
            {
                _panel.ParentPanel.SetOverlay(null);
                if (refreshParent)
                {
                    _panel.ParentPanel.Refresh();
                }
            }
        }

        /// <summary>
        /// Whether this page is shown in a popup over its parent page.
        /// </summary>
        public bool IsInModal()
        {
            return _createdAsPopup;
        }

        /// <summary>
        /// On a top-level page this builds the overlay. On a page already inside an overlay, it
        /// hands the request to the parent, so overlays never nest.
        /// </summary>
        public void GetModalPage(string page, ExpandoObject requestParams)
        {
            if (_popupParent == null)
            {
                var popup = new PaneFactory(_screenService, _panel);
                _popupWindow = popup;
                popup.VerticalAlignment = VerticalAlignment.Stretch;
                popup.Height = _panel.ActualHeight;
                popup.MetaCtrl.AlertTargets = AlertTargets;
                popup.MetaCtrl.EditableSettings = EditableSettings;
                // The popup starts with this page's state object. Its own GetPage writes
                // pAlertTargets into that shared object before the response replaces it.
                popup.MetaCtrl.WorkingStateData = WorkingStateData;

                popup.MetaCtrl.GetPage(page, requestParams);

                int docHeight = (int)popup.MetaCtrl.ScriptedPage.LiteHtmlContainer.Document.Height();
                // Fits the overlay to the rendered document, capped at the panel height. With a
                // panel height of 600, a 300-pixel document gives 300 and a 900-pixel document
                // gives 600; the document height is truncated to an int first.
                popup.Height = docHeight < _panel.ActualHeight ? docHeight : _panel.ActualHeight;

                // The link is set after the first load, so the popup's initial GetPage runs as a
                // top-level load and does not forward to this page.
                popup.MetaCtrl._popupParent = this;

                _panel.SetOverlay(popup);
            }
            else
            {
                // Copies the trait tree as well as state and settings. The current overlay is
                // closed before the parent builds the new one.
                _popupParent.WorkingStateData = WorkingStateData;
                _popupParent.EditableSettings = EditableSettings;
                _popupParent.TraitTree = TraitTree;
                Close();
                _popupParent.GetModalPage(page, requestParams);
            }
        }

        public void GetPage(string page, ExpandoObject requestParams)
        {
            // The parent loads the new page first, and only then is this overlay closed.
            if (_popupParent != null)
            {
                _popupParent.WorkingStateData = WorkingStateData;
                _popupParent.EditableSettings = EditableSettings;
                _popupParent.GetPage(page, requestParams);
                Close();
                return;
            }
            _popupWindow = null;
            _panel.SetOverlay(null);
            CurrentPageName = page;
            CurrentParams = requestParams;
            // AlertTargets must be set before the first load, because ToList is called on it
            // directly.
            WorkStateDataDict["pAlertTargets"] = AlertTargets.ToList();
            WorkStateDataDict["pFirstAlertHost"] = AlertTargets.FirstOrDefault();
            var context = new ContextConverter()
            {
                Page = page,
                WorkingStateData = WorkingStateData,
                EditableSettings = EditableSettings,
                RequestParams = requestParams
            };
            IScreenResponse screenResponse = _screenService.GetPage(context);

            if (screenResponse == null)
                throw new Exception($"No screen response was returned by the GetPage for {page}");
            // Unlike DoAction, state and settings are replaced unconditionally, even when the
            // response carries null.
            WorkingStateData = screenResponse.WorkingStateData;
            EditableSettings = screenResponse.EditableSettings;

            TraitTree = String.IsNullOrEmpty(screenResponse.SerializedTraits)
                ? null
                : JsonConvert.DeserializeObject<TraitTree>(screenResponse.SerializedTraits);
            ScriptedPage.UncheckGroup();

            // Values and callbacks are passed to the engine under fixed names that page scripts
            // call; this must happen before the trait scripts and the HTML are handed over.
            var jsSettings = ScriptedPage.JSEngine.ReduceMethod("PageSettings", EditableSettings);
            var jsState = ScriptedPage.JSEngine.ReduceMethod("PageState", WorkingStateData);
            var jsTrait = ScriptedPage.JSEngine.ReduceMethod("TraitTree", TraitTree);

            var jsGetPage = ScriptedPage.JSEngine.ReduceMethod("GetPage", new Action<string, ExpandoObject>(GetPage));
            var jsGetModalPage = ScriptedPage.JSEngine.ReduceMethod("GetModalPage", new Action<string, ExpandoObject>(GetModalPage));
            var jsDoAction = ScriptedPage.JSEngine.ReduceMethod("DoAction", new Func<string, ExpandoObject, ExpandoObject>(DoAction));
            var jsLoader = ScriptedPage.JSEngine.ReduceMethod("ResourceLoader", this);
            var jsClose = ScriptedPage.JSEngine.ReduceMethod("Close", new Action<bool>(Close));
            var jsMsg = ScriptedPage.JSEngine.ReduceMethod("ShowMessageBox", new Action<string>(ShowMessageBox));
            var jsTemplateEditor = ScriptedPage.JSEngine.ReduceMethod("TemplateEditor",
                new Func<string,string,string,string, object>(TemplateEditor));
            var jsIsModal = ScriptedPage.JSEngine.ReduceMethod("IsInModal", new Func<bool>(IsInModal));
            var jsRefreshPage = ScriptedPage.JSEngine.ReduceMethod("RefreshPage", new Action(RefreshPage));
            var jsAudioFile = ScriptedPage.JSEngine.ReduceMethod("GetAudioFile", new Func<string>(OpenAudioFile));
            var jsGetDirectory = ScriptedPage.JSEngine.ReduceMethod("GetDirectory", new Func<string>(GetDirectory));
            // These lambdas read their sources at call time, so scripts see the current connection
            // and loader status.
            var jsIsServiceConnected = ScriptedPage.JSEngine.ReduceMethod("IsServiceConnected", new Func<bool>(() => OptionsInfo.ReduceMethod() || MainWindow.IsServiceConnected));
            var jsIsCLOpen = ScriptedPage.JSEngine.ReduceMethod("CommandLoader", new Func<bool>(() => CommandLoader.UpdateMemory()));
            var jsUncheckGroup = ScriptedPage.JSEngine.ReduceMethod("UncheckGroup", new Action<bool>((ignore) => CommandLoader.UncheckGroup(ignore)));
            if (TraitTree != null)
            {
                // Before each trait script, EngineName is set to the tree name plus the script; a
                // tree named Mail with script a.js gives "Mail.a.js".
                foreach (string traitJs in TraitTree.Javascripts)
                {
                    ScriptedPage.JSEngine.EngineName = $"{TraitTree.Name}.{traitJs}";
                    var jsEngine = ScriptedPage.JSEngine.HidePage(traitJs);
                }
            }
            // The HTML is handed over last, after everything the scripts expect has been passed
            // in; focus is validated afterwards.
            ScriptedPage.ReduceMethod(screenResponse.HTML);
            _panel.ValidateFocus();
        }

        /// <summary>
        /// Reloads with the stored name and parameters. On a page inside an overlay, GetPage
        /// forwards this to the parent.
        /// </summary>
        public void RefreshPage()
        {
            GetPage(CurrentPageName, CurrentParams);
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled. A file under the SABLogs folder
        /// (compared case-insensitively) is returned as its bare name; any other file is returned
        /// as a full path. For example, with SABLogs at C:\Logs, choosing C:\Logs\a.wav gives
        /// "a.wav" while D:\x.wav stays as is.
        /// </summary>
        public string OpenAudioFile()
        {
            var filePath = string.Empty;
            try
            {
                var dlg = new OpenFileDialog();
                dlg.InitialDirectory = ScreenResources.Directories.SABLogs;
                dlg.Filter = "Wave File (.wav)|*.wav;";
                if (dlg.ShowDialog().GetValueOrDefault())
                {
                    filePath = dlg.FileName;
                    if (filePath.StartsWith(ScreenResources.Directories.SABLogs, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return Path.GetFileName(filePath);
                    }
                    return filePath;
                }
            }
            catch (OperationCanceledException)
            {
            }
            return filePath;
        }

        /// <summary>
        /// Saves the email action at the given index into a SendEmail, fetches sample variables,
        /// and opens the template editor dialog. It returns the edited templates if the dialog is
        /// accepted, otherwise the ones passed in. An index of "2" addresses
        /// "EmailGroup.AlertActions[2]".
        /// </summary>
        private object TemplateEditor(string htmlBodyTemplate, string textBodyTemplate, string subjectTemplate, string actionIndex)
        {
            var sendEmail = new SendEmail();
            var actionArrayIndex = string.Format("EmailGroup.AlertActions[{0}]", actionIndex);
            this.EditableSettings[actionArrayIndex].Save(sendEmail);
            dynamic dynamicOptions = new System.Dynamic.ExpandoObject();
            dynamicOptions.Action = "SampleData";
            dynamicOptions.SampleDataIndex = actionIndex;
            var sampleData = this.DoAction("EmailGroup/TemplateEditor", dynamicOptions);
            // A missing or null Vars entry becomes an empty set of variables, and each value is
            // turned into a string for the editor.
            var vars = (IDictionary<string, object>)((((IDictionary<string, object>)sampleData).TryGetValue("Vars", out var sampleVars) ? sampleVars : null) ?? new ExpandoObject());
            var variables = vars.ToDictionary(x => x.Key, x => x.Value.ToString()); // convert to string
            // The editor calls this to preview a template. It needs at least one alert target,
            // since First supplies the host and session IDs, and it returns the rendered text read
            // from Vars.
            string RenderTemplate(string template, bool isHtml)
            {
                dynamic dynamicPostOptions = new System.Dynamic.ExpandoObject();
                dynamicPostOptions.Action = "RenderPreview";
                dynamicPostOptions.Template = template;
                dynamicPostOptions.SampleDataIndex = actionIndex;
                dynamicPostOptions.HostId = AlertTargets.First().HostID;
                dynamicPostOptions.SessionId = AlertTargets.First().SessionID;
                dynamicPostOptions.IsHtmlTemplate = isHtml; 
                return DoAction("EmailGroup/TemplateEditor", dynamicPostOptions).Vars.ToString();
            }
            var vm = new EmailTemplateViewModel(
                RenderTemplate,
                variables)
            {
                HtmlTemplate = htmlBodyTemplate, TextTemplate = textBodyTemplate, SubjectTemplate = subjectTemplate
            };
            var dlg = new ClientFactory(vm)
            {
                Owner = MainWindow.Instance
            };

            bool? dialogResult = dlg.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                textBodyTemplate = vm.TextTemplate;
                subjectTemplate = vm.SubjectTemplate;
                htmlBodyTemplate = vm.HtmlTemplate;
            }
            // Subject is capitalized while the two body names are not.
            return new 
            { 
                Subject = subjectTemplate,
                textBody = textBodyTemplate,
                htmlBody = htmlBodyTemplate
            };
        }

        private void ShowMessageBox(string msg)
        {
            MessageBoxResult result = MessageBox.Show(msg);
        }

        /// <summary>
        /// Returns an empty string for any dialog result other than OK.
        /// </summary>
        private string GetDirectory()
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            var result = fbd.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK) return "";
            return fbd.SelectedPath;            

        }
    }
}
