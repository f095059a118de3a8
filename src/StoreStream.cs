/*
 * Hosts the product as a Topshelf Windows service and also manages that service from outside it.
 * Start or SplitClient first calls ConnectNetwork, then opens a TCP server on a fixed port and
 * wires its connection and license events into the log. It loads data through MethodQueue.Current
 * and finally takes a machine-wide named mutex, which DisconnectLine probes for. Stop undoes these
 * steps in turn, each guarded on its own. Static helpers run the Topshelf host, move settings
 * files, change the service start type through sc or cmd, and wait for the service to reach
 * Running, all logging through one lazily built NLog factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Topshelf;
using Topshelf.HostConfigurators;
using System.Threading;
using Remoting;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Threading;
using Seldevel.ExceptionManagement;
using Seldevel.Common;
using Seldevel.Licensing;
using System.Diagnostics;
using NLog;
using NLog.Config;
using NLog.Targets;
using System.IO;
using System.Reflection;
using System.ServiceProcess;

namespace IxdaRex
{
    /// <summary>
    /// Topshelf service class: Start and Stop are called by the service host, and the static
    /// helpers install, reconfigure or query the Windows service named IxdaRex5.
    /// </summary>
    public class StoreStream : ServiceControl
    {
        #region static variables

        /// <summary>
        /// Built once, on first use, through LazyNLogFactory. The nLogger field reads this one, so
        /// both share a single factory.
        /// </summary>
        private static Lazy<NLog.LogFactory> nLogFactory = new Lazy<NLog.LogFactory>(() => LazyNLogFactory);
        private static Lazy<NLog.Logger> nLogger = new Lazy<NLog.Logger>(() => LazyNLogger);

        /// <summary>
        /// The constructor sets this, so creating any instance marks the process as running as a
        /// service.
        /// </summary>
        private static bool _isRunningAsService; //set this to true when running as a service.

        #endregion

        #region private variables

        /// <summary>
        /// The BitmapQueue is created only when _cleanupService is first read, which may happen
        /// inside the constructor's error handler.
        /// </summary>
        Lazy<BitmapQueue> cleanupService = new Lazy<BitmapQueue>(() => new BitmapQueue());
        DeviceEditor appVM;
        IServerTransport _serverTransport;

        private Mutex _oneAtaTimeMutex;
        /// <summary>
        /// The Global prefix puts the mutex in the machine-wide namespace, so processes in other
        /// sessions see it. WritePageField creates the mutex and DisconnectLine checks for it.
        /// </summary>
        private const string MUTEX_GUID = "Global\\IxdaRex_Service";
        /// <summary>
        /// Start uses this port, and so does SplitClient when passed false.
        /// </summary>
        public const int _portNumber = 9636;
        public const int _portNumberForWPFApp = 9637;
        private const string ServiceName = "IxdaRex5";

        /// <summary>
        /// Starts at the enum default and holds the mode seen by the previous HandlingToolWindow
        /// call.
        /// </summary>
        private LicenseStatusMode lastLicenseStatus;

        #endregion

        #region properties

        private BitmapQueue _cleanupService { get { return cleanupService.Value; } }

        public static bool IsRunningAsService { get { return _isRunningAsService; } private set { _isRunningAsService = value; } }

        #endregion

        #region constructor / destructor

        /// <summary>
        /// Topshelf's Service&lt;StoreStream&gt;() in DetachCommand creates the hosted instance
        /// through this constructor, so the hosted service always runs InitForService.
        /// </summary>
        public StoreStream() : this(true)
        {
        }

        public StoreStream(bool shouldInitialize)
        {
            IsRunningAsService = true;

            Log.Info("Starting" + PackageManager.ProductInfo.AboutInfo.UpdateMemory);


            // Failures are logged and handed to TestDirectory rather than thrown, so construction
            // always completes.
            try
            {
                if (shouldInitialize)
                    InitForService();

                RemoteHelper.Init(ConstructType.Server);
                
            }
            catch (Exception err)
            {
                Log.Error(err, "Error while Initializing:");
                _cleanupService.TestDirectory(err);
            }

            Log.Info("Done Initializing");
        }

        #endregion

        #region private methods

        void InitForService()
        {
            // The three setup calls each receive the shared App logger.
            _cleanupService.OrderIcon(Log);
            _cleanupService.SearchSelection(Log);
            _cleanupService.AddOptions(Log);
        }

        #region NLog Cfg.

        /// <summary>
        /// Every read of this property builds a new factory, and the Lazy field keeps that to one.
        /// ThrowExceptions makes errors inside NLog itself surface as exceptions instead of being
        /// dropped.
        /// </summary>
        static LogFactory LazyNLogFactory
        {
            get
            {
                // Step 1. Create configuration object 
                var config = new LoggingConfiguration();

                // Step 2. Create targets and add them to the configuration 
                var fileTarget = MethodQueue.NLogFileTarget;
                config.AddTarget(MethodQueue.NLogFileTarget);


                // Step 3. Define rules: the service logs as "App" (LazyNLogger)
                var rule1 = new NLog.Config.LoggingRule("App", LogLevel.Info, fileTarget);
                config.LoggingRules.Add(rule1);


                // Step 4. Activate the configuration 
                var factory = new LogFactory(config) { ThrowExceptions = true };
                factory.ReconfigExistingLoggers();
                return factory;
            }
        }

        static Logger LazyNLogger
        {
            get { return nLogFactory.Value.GetLogger("App"); }
        }

        static LogFactory NLogFactory { get { return nLogFactory.Value; } }

        static Logger Log { get { return nLogger.Value; } }
        #endregion NLog Cfg.

        private Task ContextReset(ExceptionBundle info)
        {
            // appVM is assigned in InitiateServerTransport, which is also where this method is
            // registered as the handler. The work runs on the thread pool, and the caller gets the
            // task.
            return Task.Run(() => appVM.ProcessPlugin(info));
        }

        #endregion
        #region server event handlers

        void InitiateServerTransport(int portNumber)
        {
            MethodQueue methodQueue = MethodQueue.Current;

            //create the server socket and start listening.
            APIInfo apiInfo = new APIInfo("IxdaRex5", 1, 1);

            BasicTcpServer server = new BasicTcpServer(apiInfo, PackageManager.ProductInfo.AboutInfo.UpdateMemory);

            server.Start(portNumber);

            // The server is kept as its transport interface, which is used for event wiring, for
            // Stop's Dispose, and for MethodQueue.Transport.
            _serverTransport = (IServerTransport)server;

            _serverTransport.ContextExceptionEvent += OnServerTransportException;
            _serverTransport.MessageReceivedEvent += CreateBug_MessageReceivedEvent;
            _serverTransport.ClientConnectionStartedEvent += SaveScreenshot;
            _serverTransport.ClientConnectedEvent += StoreArchive;
            _serverTransport.ClientDisconnectedEvent += GetReport;

            // Published statically so that HandlingToolWindow can stop listening through
            // MethodQueue.Transport.
            MethodQueue.Transport = _serverTransport;

            //create the UI handler for the server
            appVM = new DeviceEditor(_serverTransport);
            _cleanupService.ExternalExceptionBundlerHandler = new ContextDesigner(ContextReset);
            _cleanupService.CreateScreenshots = false;

            //load the data
            DeviceService data;
            // BuildSolution runs only after the handler and the CreateScreenshots flag above are
            // set on the cleanup service, and it returns the data through the out parameter.
            methodQueue.BuildSolution(_cleanupService, true, out data);
            // The current license is applied once right away, then again on every LicenseApplied
            // event.
            HandlingToolWindow(data.GetCurrent());
            data.LicenseApplied += HandlingToolWindow;

            Log.Info("Initialized");
            Log.Info(string.Format("Settings directory: {0}", PackageManager.ProductInfo.AppDataFolder));
        }

        #region logging, infrastructure events

        void SaveScreenshot(ClientInfo taskInOmniFocusData)
        {
            // The lambda form lets NLog build the message only when Info is enabled.
            Log.Info(() => $"Client Connection Started: {taskInOmniFocusData.EndPoint}");
        }

        void StoreArchive(ClientInfo taskInOmniFocusData)
        {
            Log.Info(() => $"CLIENT CONNECTED Event: ID:{taskInOmniFocusData.ID}, Endpoint:{taskInOmniFocusData.EndPoint}");
        }

        void GetReport(ClientInfo taskInOmniFocusData)
        {
            // Any exception while logging a disconnect is swallowed so that it does not leave this
            // handler.
            try
            {
                Log.Info(() => $"Client DISCONNECTED event: ID:{taskInOmniFocusData.ID}, Endpoint:{taskInOmniFocusData.EndPoint}");
            }
            catch { }
        }

        void HandlingToolWindow(ILicense license)
        {
            // license must not be null, since its key code and mode are read unconditionally.
            string licenseInfo = string.Format("License?LicenseKeyCode:{0} Status:{1}", license.LicenseKeyCode, license.EffectiveMode.ToString());
            Log.Info(licenseInfo);
            // Acts only when the effective mode changes. When it changes to Rejected, the server
            // stops accepting clients and the service start type becomes manual.
            if (lastLicenseStatus != license.EffectiveMode)
            {
                //different status now
                if (LicenseStatusMode.Rejected == license.EffectiveMode && LicenseStatusMode.Rejected != lastLicenseStatus)
                {
                    // For example, a change from any other mode to Rejected stops listening and
                    // sets manual start once. A following Rejected call only logs, because the
                    // mode has not changed.
                    MethodQueue.Transport?.StopListeningForClients();
                    StoreStream.SearchSelection();
                    Log.Info("No License. Restart the UI after closing MT4/MT5 client applications.");
                }
            }
            // Stored after the check so that the next call compares against this one.
            lastLicenseStatus = license.EffectiveMode;
        }

        void OnServerTransportException(object sender, Exception err)
        {
            Log.Error(err, "Server Error");
        }

        #endregion

        private void CreateBug_MessageReceivedEvent(ClientInfo taskInOmniFocusData, Message message)
        {
        }

        #endregion

        #region public methods

        private void ConnectNetwork()
        {
            Log.Info("Shutting Down");
            // This runs before every transport start, in both Start and SplitClient.
            MethodQueue.Current.UncheckGroup(_cleanupService);
            Log.Info("Bye");
        }

        public void SplitClient(Boolean shouldInitialize = true)
        {
            ConnectNetwork();

            // Passing true selects 9637 and passing false selects 9636.
            int portNumber = shouldInitialize ? _portNumberForWPFApp : _portNumber;

            InitiateServerTransport(portNumber);

            WritePageField();
        }

        /// <summary>
        /// Returning true tells Topshelf the start succeeded. The mutex is taken only after the
        /// server is listening.
        /// </summary>
        public bool Start(HostControl hostControl)
        {
            Log.Info("Standard Start");
            ConnectNetwork();
            InitiateServerTransport(_portNumber);
            WritePageField();
            return true;
        }

        private void WritePageField()
        {
            try
            {
                // WorldSid is Everyone, and granting it full control lets processes running under
                // other accounts open this mutex.
                SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, Pane.keywordsList);
                MutexSecurity securitySettings = new MutexSecurity();
                securitySettings.AddAccessRule(new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow));
                bool result;
                // With initialOwner true, the calling thread owns the mutex only if this call
                // creates it. Errors are logged, and Start still returns true.
                _oneAtaTimeMutex = new Mutex(true, MUTEX_GUID, out result, securitySettings);

                Log.Info("Mutex Created.");
            }
            catch (Exception err)
            {
                Log.Error(err, "Could not create Mutex");
            }
        }

        public bool Stop(HostControl hostControl)
        {
            // Each shutdown step has its own try, so a failure in one still lets the later steps
            // run.
            try
            {
                MethodQueue.Current.ClearTemplate();
                _cleanupService.UnregisterView();
            }
            catch (Exception err)
            {
                Log.Error(err, "Could not Shutdown Infrastructure elegantly");
            }


            try
            {
                if (null != _serverTransport)
                {
                    // Disposing the transport comes after ClearTemplate and UnregisterView, and
                    // before the application shutdown is queued.
                    _serverTransport.Dispose();
                    Log.Info("Closed Server Transport");
                }
            }
            catch (Exception err)
            {
                Log.Error(err, "Exception closing Server Transport");
            }

            try
            {
                // BeginInvoke only queues Shutdown on the dispatcher, so Stop returns without
                // waiting for it.
                MethodQueue.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => MethodQueue.Current.Shutdown()));
            }
            catch (Exception err)
            {
                Log.Error(err, "Could not Post Application exit");
            }

            try
            {
                if (_oneAtaTimeMutex != null)
                {
                    // ReleaseMutex throws ApplicationException when the calling thread does not
                    // own the mutex, and the catch below logs that.
                    _oneAtaTimeMutex.ReleaseMutex();

                }
            }
            catch (Exception err)
            {
                Log.Error(err, "Could not release Mutex");
            }

            return true;
        }


        public static bool DisconnectLine()
        {
            bool isRunning = false;

            Mutex tempMutex;
            // Returns true while the named mutex exists anywhere on the machine, that is, while
            // some process still holds a handle from WritePageField.
            if (Mutex.TryOpenExisting(MUTEX_GUID, out tempMutex))
            {
                isRunning = true;
            }

            return isRunning;
        }
        #endregion

        /// <summary>
        /// Runs two best-effort phases and swallows every exception. The first writes stored
        /// settings forward to the new location, and the second moves settings and data files from
        /// one folder to another once.
        /// </summary>
        private static void GenerateFile()
        {
            try
            {
                using (var softwareKey = PageDesigner.UpdateMemory())
                {
                    using (var machineKey = PageDesigner.ClearOutline())
                    {
                        var dbg = new Selection();
                        var updater = dbg.UncheckGroup(softwareKey);
                        // With no updater, or a blank path, there is nothing to write back.
                        string oldInstallDir = (null != updater) ? updater.pathHandle : ConditionStream.keywordsList;
                        if (!string.IsNullOrWhiteSpace(oldInstallDir))
                        {
                            dbg.ReduceMethod(updater, machineKey, false); //write the settings back out to the new location
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                string[] settingFiles = new string[] { ImageStream.ReduceMethod(94365), ImageStream.ReduceMethod(17466) };
                string[] dataFiles = new string[] { ImageStream.ReduceMethod(10404), ImageStream.ReduceMethod(103131), ImageStream.ReduceMethod(103170) };
                var fileSets = new AssistantType<string[], string[]>(settingFiles, dataFiles);
                List<string> prefsToMove = new List<string>();
                prefsToMove.AddRange(fileSets.Settings);

                // Data files join the move only when this check on the two paths returns true,
                // while settings files are always included.
                if (AspectTable.ReduceMethod(OptionsInfo.IncreaseActivity(OptionsInfo.DiskEditor.pathHandle, true), OptionsInfo.IncreaseActivity(OptionsInfo.DiskEditor.pathHandle, false)))
                {
                    prefsToMove.AddRange(fileSets.DB);
                }

                string sourceDir = OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.pathHandle);
                string destDir = OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData);

                // nothing to move
                if (!prefsToMove.Select(prefFile => Path.Combine(sourceDir, prefFile)).Any(path => File.Exists(path) || Directory.Exists(path)))
                    return;

                // already moved
                if (prefsToMove.Select(prefFile => Path.Combine(destDir, prefFile)).Any(path => File.Exists(path) || Directory.Exists(path)))
                    return;

                // A single existing destination entry has already stopped the move above. This
                // further check on the two folders can also skip it.
                if (AspectTable.ReduceMethod(sourceDir, destDir))
                    return;

                // ***** performing the actual move *****
                foreach (var prefFile in prefsToMove)
                {
                    try
                    {
                        var source = Path.Combine(sourceDir, prefFile);
                        var dest = Path.Combine(destDir, prefFile);

                        // Only files move. A listed entry that is a directory counts in the checks
                        // above but is left where it is.
                        if (File.Exists(source))
                        {
                            try
                            {
                                File.Move(source, dest);
                            }
                            catch
                            {
                                // This fallback leaves the source in place. Copy does not
                                // overwrite, so an existing destination throws, and that exception
                                // is swallowed.
                                File.Copy(source, dest);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        public static void CleanFile()
        {
            // HostFactory.Run blocks until the Topshelf host exits, and it acts on the process
            // command line.
            TopshelfExitCode rc = HostFactory.Run(conf => { conf.ApplyCommandLine(); DetachCommand(conf); });
            if (rc != TopshelfExitCode.Ok)
            {
                // The same message is logged for any exit code other than Ok.
                Log.Error($"Service 'IxdaRex5' installation was not successful: {rc}");
            }

        }

        public static void AddOptions()
        {
            //upgrade the config file
            GenerateFile();

            // The executable's own path goes into the argument string built for cmd.exe below.
            string args = ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(103287), Assembly.GetExecutingAssembly().Location, ImageStream.ReduceMethod(103292));

            string arg = string.Format(ImageStream.ReduceMethod(103331), ServiceName, args);


            System.Diagnostics.Process process = new System.Diagnostics.Process();
            // Configure the process using the StartInfo properties.
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.Arguments = arg;
            process.StartInfo.FileName = "cmd.exe";
            // cmd.exe runs the built command for service IxdaRex5 without a window. Output is
            // redirected so that it can be logged.
            process.Start();

            string line = string.Empty;
            // Reading to the end of the stream blocks until cmd closes its output, so AddOptions
            // returns only after the command stops writing.
            while (!process.StandardOutput.EndOfStream)
            {
                line = process.StandardOutput.ReadLine();
                Log.Info(line);
            }
        }

        public static void SearchSelection()
        {
            // sc needs the space after "start=", and demand sets the service to manual start. With
            // UseShellExecute true, the output is not captured and the call does not wait for sc
            // to finish.
            System.Diagnostics.Process process = new System.Diagnostics.Process { StartInfo = {
                CreateNoWindow = true,
                RedirectStandardOutput = false,
                UseShellExecute = true,
                FileName = "sc",
                Arguments = "config IxdaRex5 start= demand"
            } };
            try
            {
                process.Start();
            }
            catch (System.ComponentModel.Win32Exception err) // no sc without the Windows service manager
            {
                Log.Error(err, "Could not set the service to manual start");
            }
        }

        internal static bool OrderIcon(TimeSpan timeout)
        {
            ServiceController ctrl = new ServiceController { ServiceName = ServiceName };
            try
            {
                // Returns false if the timeout passes before the service is Running. Any other
                // exception from WaitForStatus reaches the caller.
                ctrl.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
            return true;
        }

        public static void BatchBuildDirectory()
        {
            TopshelfExitCode rc = HostFactory.Run(conf =>
            {
                // This switch is registered with a no-op handler before ApplyCommandLine so that
                // Topshelf's parser accepts it on the command line.
                conf.AddCommandLineDefinition(ImageStream.ReduceMethod(1068), value => { });
                conf.ApplyCommandLine();
                // Runs after the command line is applied and before the service is configured.
                PartitionStack.ReduceMethod();
                DetachCommand(conf);
            });
            if (rc != TopshelfExitCode.Ok)
            {
                Log.Error($"Service 'IxdaRex5' installation was not successful: {rc}");
            }
        }

        private static string ExtractAssembly()
        {
            string exeFilename = Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.keywordsList), "IxdaRex.exe");
            // GetDirectoryName gives back the folder that was just combined, so this step makes
            // sure that folder exists before the exe path inside it is returned.
            var backupFolder = Path.GetDirectoryName(exeFilename);
            if (!Directory.Exists(backupFolder))
                Directory.CreateDirectory(backupFolder);
            return exeFilename;
        }

        /// <summary>
        /// Host setup shared by CleanFile and BatchBuildDirectory. The service name matches the one
        /// that sc, AddOptions and OrderIcon use.
        /// </summary>
        private static void DetachCommand(HostConfigurator conf)
        {
            // The host logs through the same NLog factory as the service itself.
            conf.UseNLog(NLogFactory);

            var hostConfig = conf.Service<StoreStream>();
            conf.SetDescription("Standalone, non GUI Service");
            conf.SetDisplayName("IxdaRex Bridge");
            conf.SetServiceName(ServiceName);
            conf.RunAsLocalSystem();
        }
    }
}
