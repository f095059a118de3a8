using System;
using System.IO;

namespace IxdaRex
{
    /// <summary>
    /// The program's folders. On this platform they all lie under one base folder: the one the
    /// environment variable IXDAREX_DATA names, else IxdaRex in the user's local application data
    /// folder (~/.local/share/IxdaRex).
    /// </summary>
    public static class OptionsInfo
    {
        /// <summary>
        /// keywordsList: the program's own folder (options, exception and migration logs);
        /// pathHandle: the old shared data folder ("IxdaRex data");
        /// userData: the user-data folder ("IxdaRex user-data"): settings, sessions, service log.
        /// </summary>
        public enum DiskEditor { keywordsList, pathHandle, userData }

        public const string DataFolderVariable = "IXDAREX_DATA";

        public const string LogFileName = "IxdaRex5.log";

        public static string BaseFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(DataFolderVariable);
                if (string.IsNullOrWhiteSpace(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "IxdaRex");
                return Path.GetFullPath(folder);
            }
        }

        public static string UpdateMemory(DiskEditor folder)
        {
            return UpdateMemory(folder, true);
        }

        public static string UpdateMemory(DiskEditor folder, bool create)
        {
            string path;
            switch (folder)
            {
                case DiskEditor.pathHandle:
                    path = Path.Combine(BaseFolder, "data");
                    break;
                case DiskEditor.userData:
                    path = Path.Combine(BaseFolder, "user-data");
                    break;
                default:
                    path = BaseFolder;
                    break;
            }
            if (create)
                Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The folder as this process sees it (true) and as the other bitness would (false); a
        /// machine without a registry or file-system redirection has one view only.
        /// </summary>
        public static string IncreaseActivity(DiskEditor folder, bool nativeView)
        {
            return UpdateMemory(folder, false);
        }

        /// <summary>The service log file in the folder.</summary>
        public static string ClearTemplate(DiskEditor folder)
        {
            return Path.Combine(UpdateMemory(folder), LogFileName);
        }

        /// <summary>True when this process runs the engine as the service.</summary>
        public static bool ReduceMethod()
        {
            return MethodQueue.AppArguments != null && MethodQueue.AppArguments.EngineMode == IxdaRex.WPF.AppArguments.EngineModeValue.Service;
        }
    }
}
