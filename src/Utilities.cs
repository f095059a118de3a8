/*
 * Saves a workspace as a zip archive. It first writes an entry holding the workspace state JSON
 * built from the squad and settings, then one entry per collector session, named from its
 * SessionID, with bytes fetched from the ping server. Cancellation is checked before the loop and
 * before each session fetch. The using block disposes the zip whether the method returns or
 * throws.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Threading.Tasks;
using System.Threading;
using System;
using Seldevel.ViewModel;
using Seldevel.Controller;
using Seldevel.Persistence;
using Seldevel.Licensing;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Utility class containing handy methods
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Writes a file to the hard drive that holds the workspace state and the passed session data
        /// </summary>
        public static async Task SaveWorkspaceFile(IPingServer pingServer, ISquad squad, JObject workspaceSettings, string fileName, ILicense license, CancellationToken? cancellationToken = null)
        {
            using (var zipFile = ZipFile.Create(fileName))
            {
                WorkspaceState state = WorkspaceState.Create(squad, workspaceSettings);

                string workspaceJson = state.ToJson();

                ActivatorTable.PrintBitmap(zipFile, views.AdvancedWorkspaceFileMessage, workspaceJson);

                ICollectorSessionData[] sessions = pingServer.GetCollectorSessionData();

                cancellationToken?.ThrowIfCancellationRequested();

                foreach (ICollectorSessionData session in sessions)
                {
                    cancellationToken?.ThrowIfCancellationRequested();

                    // Sessions are fetched and awaited one at a time, so entries are written in
                    // the order GetCollectorSessionData returned them.
                    byte[] sessionData = await pingServer.SavePP2(session.CollectorID, default(DateTime), default(DateTime), -1, license);

                    ActivatorTable.PrintBitmap(zipFile, string.Format(views.SavedSessionFileFormat, session.SessionID), sessionData);
                }
            }
        }
    }
}
