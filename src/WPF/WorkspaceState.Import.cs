using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex.WPF
{
    /// <summary>
    /// Opening a workspace file in the main window: a .ppws archive, or an older .pws file.
    /// </summary>
    public partial class WorkspaceState
    {
        /// <summary>
        /// The ":" plus separator pairs are removed, and the text is wrapped in a PwsFile root
        /// element so XmlSerializer gets a single document to read.
        /// </summary>
        public static PwsFile FromPwsFile(string xmlFile)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(PwsFile));

            var pwsXml = xmlFile.Replace($":{Path.DirectorySeparatorChar}", "");
            var tempXml = $"<PwsFile>{pwsXml}</PwsFile>";

            var pwsFile = (PwsFile) serializer.Deserialize(new StringReader(tempXml));

            // Targets with no name are dropped so that the import never starts a session without a
            // name.
            pwsFile.Targets.RemoveAll(w => string.IsNullOrEmpty(w.TargetName));
            return pwsFile;
        }

        /// <summary>
        /// Files with a .pws extension go through the old XML path and everything else is opened as
        /// a zip. The extension check is case-sensitive, so ".PWS" is treated as a zip.
        /// </summary>
        public static async Task Import(IPingServer pingServer, string importFile, bool importPP2s = true, bool showProgressWindow = true)
        {
            // Prompt user for whether the imported sessions should be "live"
            var importAsLive = System.Windows.MessageBox.Show(
                "Do you want to Import this file as new Ping data (live) from %NOW% forward?\r\n\r\n(Select NO to import as a historical snapshot)",
                "Import As Ping Data",
                System.Windows.MessageBoxButton.YesNo)
                    == System.Windows.MessageBoxResult.Yes;

            // original format -- just a xml file
            if (Path.GetExtension(importFile) == ".pws") {
                var pwsXml = File.ReadAllText(importFile);
                var squad = pingServer.StartNewSquad(Path.GetFileNameWithoutExtension(importFile));
                var xmlfile = FromPwsFile(pwsXml);
                var cancelTokenSource = new CancellationTokenSource();
                var batchOperation = new PwsImport(Path.Combine(Path.GetDirectoryName(importFile), Path.GetFileNameWithoutExtension(importFile)), xmlfile.Targets, pingServer, cancelTokenSource, importAsLive);
                if (showProgressWindow) {
                        GroupHelper.UpdateMemory("PP+ is importing", batchOperation.BatchTask, MainWindow.Instance, null, TimeSpan.FromSeconds(0.5), true, cancelTokenSource, false, batchOperation);
                }

                await batchOperation.BatchTask;

                // The old format has no layout, so only the squad identity is saved and Layout
                // stays null.
                var workspace = new WorkspaceState { SquadGuid = squad.Guid.ToString(), SquadDescription = squad.Description };
                workspace.Save();

                return;
            } else {
                // standard/current format -- zip of the workspace and .pp2s
                using (var zipFile = new ZipFile(importFile)) {
                    var json = ZipFileExtensions.ReadEntryText(zipFile, "PPPlusWorkspace.json");
                    var workspaceState = FromJson(json);
                    var squad = pingServer.StartNewSquad(workspaceState.SquadDescription);

                    var pp2Entries = ZipFileExtensions.GetFileEntries(zipFile).Where(e => Path.GetExtension(e.Name) == ".pp2").ToList();

                    // Count is the number of sessions, so the progress in the loop runs from 0 to
                    // 100 over all entries.
                    var batchOperation = new SelectionEditor { Count = pp2Entries.Count };

                    var currentOperation = new CancellationTokenSource();
                    // The progress window waits on this task. It completes only after the
                    // workspace is saved, and it is never completed when an exception or
                    // cancellation leaves the method.
                    var batchDone = new TaskCompletionSource<object>();

                    if (showProgressWindow) {
                        GroupHelper.UpdateMemory("Importing sessions", batchDone.Task, MainWindow.Instance, null, TimeSpan.FromSeconds(0.5), true, currentOperation, false, batchOperation);
                    }

                    for (var i = 0; i < pp2Entries.Count; i++)
                    {
                        currentOperation.Token.ThrowIfCancellationRequested();

                        try {
                            var pp2 = pp2Entries[i];

                            // The entry name is the session ID from the time of export. Every
                            // occurrence of it in the workspace JSON is replaced by the new
                            // session ID.
                            var replaceSessionWithThisName = Path.GetFileNameWithoutExtension(pp2.Name);

                            var zipEntryBytes = ZipFileExtensions.ReadEntryBytes(zipFile, pp2);

                            var progressInfo = pingServer.CreateProgressInfo();

                            progressInfo.ProgressChanged += args =>
                            {
                                string statusMessage = null;

                                if (args.StatusMessage != null) {
                                        statusMessage = $"Importing session {i+1} of {pp2Entries.Count}: " + args.StatusMessage;
                                }

                                batchOperation.ClearOutline(new ProgressChangedEventArgs { ProgressPercent = args.ProgressPercent, StatusMessage = statusMessage });
                            };

                            // progressInfo is cleared after the load, so a cancel that arrives
                            // later does nothing to a session that has already finished.
                            currentOperation.Token.Register(() => (progressInfo as ProgressInfo)?.Cancel());

                            // "restore" this session and rename
                            string loaderId = await PackageTable.PacketMethod(pingServer, zipEntryBytes, progressInfo.LoaderID, -1, true, null, null);

                            progressInfo = null;

                            currentOperation.Token.ThrowIfCancellationRequested();

                            var importedCollector = pingServer.GetCollectorByID(loaderId);
                            importedCollector.SetPersistenceMode(SessionPersistenceMode.PersistLocally);

                            // This is a plain text replace over the whole JSON, so an old ID that
                            // also appears somewhere else in the text gets replaced there as well.
                            json = json.Replace(replaceSessionWithThisName, importedCollector.SessionID);

                            // Example: the 2nd of 4 entries reports (1+1)/4*100 = 50.
                            batchOperation.ClearOutline(new ProgressChangedEventArgs { ProgressPercent = (i + 1)/(float) pp2Entries.Count*100 });
                        } catch (OperationCanceledException) {
                        } catch (Exception ex) {
                            MainWindow.ExceptionHandler.TestDirectory(ex);
                        }
                    }

                    currentOperation.Token.ThrowIfCancellationRequested();

                    // The JSON is parsed again after the ID rewrite, so the layout it restores
                    // points at the new sessions.
                    workspaceState = FromJson(json);
                    // The identity is taken from the newly created squad, not from the exported
                    // one.
                    workspaceState.SquadGuid = squad.Guid.ToString();
                    workspaceState.SquadDescription = squad.Description;
                    workspaceState.Save();

                    batchDone.SetResult(null);
                }
            }
        }
    }
}
