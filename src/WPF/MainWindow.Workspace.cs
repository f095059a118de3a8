using System;
using System.Threading.Tasks;

namespace IxdaRex.WPF
{
    /// <summary>The main window's workspaces: a .ppws file is imported into a new squad.</summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Opens a workspace file: its sessions are imported into a new squad, which the window
        /// then shows.
        /// </summary>
        public async Task EnablePage(string workspaceFile, bool saveData)
        {
            await WorkspaceState.Import(PingServer, workspaceFile, saveData);
            OpenSquad(PingServer.GetRunningSquad());
        }

        async partial void OpenWorkspaceFile(string path)
        {
            try
            {
                await EnablePage(path, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }
    }
}
