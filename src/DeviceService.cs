/*
 * Manages licensing for a remotable service: it tracks a current license, a registry of licenses
 * keyed by ID, an entitlement store, and settings that are read from and saved back through the
 * message object. To validate a key, it first parses the key locally and then calls Activate,
 * which spaces out server posts, counts consecutive failures (these drive OfflineMode), and parses
 * the reply using the server public key. Applying a license looks it up in the registry, applies a
 * mode, makes it current, saves the settings and raises LicenseApplied, which is relayed to
 * RemoteLicenseApplied. Handlers for every event are added and removed with lock-free
 * compare-exchange loops.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Seldevel.Licensing;
using Remoting;

namespace IxdaRex {
    public class DeviceService : RemotableService, ILicenseService, IDisposable {
        /// <summary>
        /// The current license, returned by GetCurrent; ApplyLicense replaces it with the
        /// registered license it applied.
        /// </summary>
        private License _licensingPublisherLicense;
        /// <summary>
        /// Settings table loaded lazily from _message; Licensing replaces a null result with an
        /// empty table.
        /// </summary>
        private ControlTable _licensingLicenses;
        /// <summary>
        /// Registry read by LookUpLicense; RegisterLicense adds to it with Dictionary.Add, so a
        /// duplicate ID throws.
        /// </summary>
        private Dictionary<string, License> _licensingManagedLicenses = new Dictionary<string, License>();
        /// <summary>
        /// Supplies the initial entitlements and the settings, and receives the settings each time
        /// a mode is saved.
        /// </summary>
        private AssemblyAttribute _message;

        private ContextList _contextLog = new ContextList();
        public ContextList Log { get { return _contextLog; } private set { _contextLog = value; } }
        private Action<Exception> _contextExceptionLog;
        /// <summary>
        /// The delegate is combined from a snapshot and stored only if the field still holds that
        /// snapshot; if another thread changed it first, the loop retries with the value
        /// CompareExchange returned, so no concurrent subscription is lost.
        /// </summary>
        public event Action<Exception> ExceptionLog {
            add {
                Action<Exception> handler = _contextExceptionLog, original, newHandler;
                do {
                    original = handler;
                    newHandler = original + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _contextExceptionLog, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
            remove {
                Action<Exception> handler = _contextExceptionLog, original, newHandler;
                do {
                    original = handler;
                    newHandler = original - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _contextExceptionLog, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
        }

        /// <summary>
        /// Transport for Activate and the license-path calls; Config can replace it.
        /// </summary>
        private BitmapEditor _httpClient = new ConnectionScope();
        private OptionsStack _licenseStore = new OptionsStack();

        private int _consecutiveErrors = 0;
        /// <summary>
        /// True from the first failed post until the next successful one, because Activate resets
        /// the counter on success.
        /// </summary>
        public bool OfflineMode { get { return _consecutiveErrors > 0; } }
        /// <summary>
        /// When false, the Entitlements getter returns null, but LicensePublisherEntitlements still
        /// returns the store.
        /// </summary>
        private bool _communicate = true;

        public DeviceService(AssemblyAttribute message, Remoting.IServerTransport serverTransport = null) : 
                            base(serverTransport: serverTransport, serviceName: "3a7ea744-582c-4695-a26d-e1949a1a52b0", log: true) {
            // Exceptions reported by Log are forwarded to ExceptionLog subscribers through
            // AddExceptionLog.
            Log.ExceptionLogged += AddExceptionLog;
            _message = message;

            if(message.Entitlements != null) {
                foreach (var entitlement in message.Entitlements) {
                    _licenseStore.Add(entitlement);
                }
            }

            _licensingPublisherLicense = new License(this);
            _licensingPublisherLicense.MachineID = Program.ProductInfo.MachineId;
            // This handler is attached before RestoreSavedConfig, so the apply during construction
            // also raises RemoteLicenseApplied.
            LicenseApplied += PublisherLicenseApplied;
            // Goes through ApplyLicense, which throws from LookUpLicense if the restored license's
            // ID is not in the registry.
            RestoreSavedConfig();
        }

        /// <summary>
        /// Despite its name, Activate stores the start time of the latest request here and uses it
        /// to space requests apart.
        /// </summary>
        private DateTime _nextLicenseMessageClearTime;
        /// <summary>
        /// Minimum gap between the starts of two Activate posts.
        /// </summary>
        public TimeSpan MinLicenseMessageShowInterval = TimeSpan.FromSeconds(7);
        
        public LicenseStatusMode EffectiveMode { get { return _licensingPublisherLicense.EffectiveMode; } }
        public OptionsStack Entitlements {
            get {
                if (!_communicate)
                    return null;                
                return _licenseStore;
            }
        }
        public OptionsStack LicensePublisherEntitlements() { return _licenseStore; }

        public ControlTable Licensing {
            get {
                // Loads once; after the empty-table fallback this getter never returns null.
                if(_licensingLicenses == null) {
                    _licensingLicenses = _message.LicensingSettings();
                    if (_licensingLicenses == null)
                        _licensingLicenses = new ControlTable();
                }
                return _licensingLicenses;
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as ExceptionLog.
        /// </summary>
        public event ConditionTree LicenseApplied {
            add {
                ConditionTree handler = _licenseLicenseApplied, original, newHandler;
                do {
                    original = handler;
                    newHandler = original + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licenseLicenseApplied, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
            remove {
                ConditionTree handler = _licenseLicenseApplied, original, newHandler;
                do {
                    original = handler;
                    newHandler = original - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licenseLicenseApplied, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
        }
        private ConditionTree _licenseLicenseApplied;

        /// <summary>
        /// Same lock-free pattern; raised only by PublisherLicenseApplied, which relays
        /// LicenseApplied.
        /// </summary>
        public event ConditionTree RemoteLicenseApplied {
            add {
                ConditionTree handler = _licenseRemoteLicenseApplied, original, newHandler;
                do {
                    original = handler;
                    newHandler = original + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licenseRemoteLicenseApplied, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
            remove {
                ConditionTree handler = _licenseRemoteLicenseApplied, original, newHandler;
                do {
                    original = handler;
                    newHandler = original - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licenseRemoteLicenseApplied, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
        }
        private ConditionTree _licenseRemoteLicenseApplied;

        /// <summary>
        /// Same lock-free pattern; OnPromptForLicense invokes the stored delegate directly.
        /// </summary>
        public event TemplateDesigner PromptForLicense {
            add {
                TemplateDesigner handler = _licensePromptForLicense, original, newHandler;
                do {
                    original = handler;
                    newHandler = original + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licensePromptForLicense, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
            remove {
                TemplateDesigner handler = _licensePromptForLicense, original, newHandler;
                do {
                    original = handler;
                    newHandler = original - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _licensePromptForLicense, newHandler, original);
                } while (!ReferenceEquals(handler, original));
            }
        }
        private TemplateDesigner _licensePromptForLicense;

        public LicenseStatusMode DesiredEffectiveMode {
            get {
                // Loads the settings on first access, like Licensing, and then reads the desired
                // mode from them.
                if (_licensingLicenses == null) {
                    _licensingLicenses = _message.LicensingSettings();
                }

                return _licensingLicenses.DesiredEffectiveMode;
            }
        }

        private void RestoreSavedConfig() {
            var license = ValidateLicense();
            ApplyLicense(license.ID, license.EffectiveMode);
        }

        public void Config(BitmapEditor httpClient) {
            _httpClient = httpClient;
        }

        public void SetUpdateEntitlements(bool value) {
            _communicate = value;
        }

        /// Sets the public key used to verify license messages from the server.
        public void SetServerPublicKey(string key) {
            // Stored on the License type and not per instance; Activate reads it back to check
            // server replies.
            License.LicenseServerPublicKey = key;
        }
        public void AddEntitlement(ConfigList entitlement) {
            _licenseStore.Add(entitlement);
        }
        
        public bool CanApplyLicenseKey(string licenseKey, out TextFileLoader parsedKey, out string error) {
            return Seldevel.Licensing.License.CanApplyLicenseKey(licenseKey, out parsedKey, out error);
        }

        public ILicense GetCurrent() {
            return _licensingPublisherLicense;
        }

        /// <summary>
        /// Each call wraps the current license in a new RemoteLicense.
        /// </summary>
        public ILicense GetRemoteLicense() {
            return new Seldevel.Licensing.RemoteLicense(_licensingPublisherLicense);
        }

        public async Task<ILicense> HandlePowerUpUrl(Uri uri) {
            // ParseQueryString returns null for absent keys, which the check below relies on.
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);

            string licenseKey = query["licenseKey"];
            string customerEmail = query["customerEmail"];

            // The link is rejected when the host is not "licensing" or when either query value is
            // missing.
            if(!uri.Host.Equals("licensing", StringComparison.OrdinalIgnoreCase) || licenseKey == null || customerEmail == null) {
                throw new ArgumentException("Bad Seldevel Licensing URL!");
            } else {
                // The customer email is passed as the username argument, and no separate email is
                // sent.
                return await ValidateLicenseKey(licenseKey, customerEmail, null, null);
            }
        }

        public void SetDesiredEffectiveMode(LicenseStatusMode mode) {
            // Going through Licensing ensures the table exists before the mode is set and saved.
            Licensing.DesiredEffectiveMode = mode;
            _message.UpdateLicensingSettings(_licensingLicenses);
        }

        private License LookUpLicense(string licenseID) {
            License license = null;
            // Throws a plain Exception naming the ID when the license was never registered.
            if (!_licensingManagedLicenses.TryGetValue(licenseID, out license)) {
                throw new Exception(string.Format("License {0} is not registered.", licenseID));
            }
            return license;
        }

        public void ContinueOveruse(string licenseID) {
            var licensingLicense = LookUpLicense(licenseID);
            licensingLicense.ContinueOveruse();
        }

        public void RefreshFromServer(string licenseID) {
            Seldevel.Licensing.License license = LookUpLicense(licenseID);
            license.RefreshFromServer();
        }

        public void ApplyLicense(string licenseID, LicenseStatusMode mode) {
            Seldevel.Licensing.License license = LookUpLicense(licenseID);
            // Normal is taken to mean the saved desired mode, so the stored preference overrides a
            // Normal request.
            if(mode == LicenseStatusMode.Normal)
                mode = Licensing.DesiredEffectiveMode;
            license.DoApply(mode);
            // The applied license becomes current, so EffectiveMode and GetCurrent reflect it from
            // here on.
            _licensingPublisherLicense = license;

            _message.UpdateLicensingSettings(_licensingLicenses);
            // Raised after the settings are saved, so handlers see the persisted state.
            _licenseLicenseApplied?.Invoke(license);

        }

        public void ApplyLicenseOnRestart(string licenseID, LicenseStatusMode mode) {
            Seldevel.Licensing.License license = LookUpLicense(licenseID);
            // Unlike ApplyLicense, this neither changes the current license nor raises any event;
            // it only saves the settings.
            license.ApplyOnRestart(mode);
            _message.UpdateLicensingSettings(_licensingLicenses);
        }

        public ILicense ChangeEffectiveMode(LicenseStatusMode mode) {
            // Changes the current license in place, without saving settings or raising
            // LicenseApplied.
            _licensingPublisherLicense.Apply(mode);

            return _licensingPublisherLicense;
        }

        public ILicense ValidateLicense() {
            var license = new Seldevel.Licensing.License(this);
            license.SetFromLocal();
            return license;
        }

        /// <summary>
        /// Callers cannot await this; the result reaches them only through PromptForLicense
        /// handlers.
        /// </summary>
        public async void ClientReportsUserError(string licenseKey, string username, string email) {
            var license = await ValidateLicenseKey(licenseKey, username, email, null);
            OnPromptForLicense(license);
        }
        
        public async Task<ILicense> ValidateLicenseKey(string licenseKey, string username, string email, string overuseOverride) {
            // The key is normalised: null becomes empty, otherwise it is trimmed and uppercased,
            // so " ab12 " becomes "AB12".
            if(licenseKey == null) {
                licenseKey = "";
            } else {
                licenseKey = licenseKey.Trim().ToUpper();
            }

            ILicense licenseToReturn = null;

            License license = new License(this);
            license.SetFromKeyCode(licenseKey, username);

            // Keys that fail local parsing or belong to another product are returned at once, and
            // no server request is made.
            if (license.InvalidReason == InvalidReason.InvalidKeyString || license.InvalidReason == InvalidReason.WrongProduct) {
                licenseToReturn = license;
            } else {

                // The server check starts before the local entitlement test, so it runs while the
                // timeout below elapses.
                var verificationTask = CheckActivator(licenseKey, username, email, overuseOverride);

                if (license.Entitled) {
                    // For a locally entitled key the wait is capped at two seconds; if the server
                    // is slower, the local license is returned and a later Bundle reply triggers a
                    // prompt.
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(2));

                    if(await Task.WhenAny(verificationTask, timeoutTask) == timeoutTask) {
                        licenseToReturn = license;
                        PromptAfterVerification(verificationTask);
                    }
                }

                // Reached when the key is not locally entitled or the server replied within the
                // two seconds.
                if (licenseToReturn == null) {
                    ILicense actualLicense = await verificationTask;

                    licenseToReturn = actualLicense;

                    // The server result is returned only if it came from a bundle; otherwise the
                    // local license is returned, carrying the server's exception bundle.
                    if(licenseToReturn.Source != EntitlementSource.Bundle) {
                        license.ExceptionBundle = licenseToReturn.ExceptionBundle;
                        licenseToReturn = license;
                    }
                }
            }

            return licenseToReturn;
        }

        /// <summary>
        /// Converts Activate failures into state on the returned license instead of throwing.
        /// </summary>
        private async Task<ILicense> CheckActivator(string licenseKey, 
                                                          string username, 
                                                          string email, 
                                                          string overuseOverride = null) {

            License localActivator;
            localActivator = new License(this);
            localActivator.MachineID = Program.ProductInfo.MachineId;

            try {
                var activatorResult = await Activate(licenseKey, username, email, false, overuseOverride);
                // A null result leaves the new license as constructed, apart from its machine ID.
                if (activatorResult != null) {
                    localActivator.SetFromBundle(activatorResult, licenseKey, username);
                }

            } catch (Exception ex) {
                // ArgumentExceptions are recorded on the license but not sent to the exception
                // log.
                if(ex as ArgumentException == null) {
                    _contextExceptionLog(ex);
                }

                localActivator.SetException(ex);
            }
            
            return localActivator;
        }

        /// <summary>
        /// Runs after ValidateLicenseKey has already returned the local license, and prompts only
        /// if the server later supplied a bundle.
        /// </summary>
        private async void PromptAfterVerification(Task<ILicense> licenseTask) {
            var license = await licenseTask;
            if(license.Source == EntitlementSource.Bundle) {
                OnPromptForLicense(license);
            }
        }

        /// <summary>
        /// Builds a form dictionary with one-letter keys, posts it, and parses the reply into a
        /// DeviceAttribute.
        /// </summary>
        public async Task<DeviceAttribute> Activate(string licenseKey, string username, string email, bool idOnly, string overuseOverride = null) {
			Dictionary<string, string> requestData = new Dictionary<string, string>();

			requestData["x"] = username;
			requestData["k"] = licenseKey;
            requestData["m"] = Program.ProductInfo.MachineId;
            requestData["p"] = Program.ProductInfo.AboutInfo.AssemblyVersion;
			requestData["o"] = string.Format("{0}", Program.ProductInfo.AboutInfo.Platform);
			requestData["e"] = email;

			if(!string.IsNullOrEmpty(overuseOverride)) {
                // The override string is used as a key, with a fixed marker as its value.
                requestData[overuseOverride] = "overuseOverrideYes";
            }

            if (!idOnly) {
                // Skipped when idOnly is set; the value is the type ID and the 64-bit flag joined
                // by an underscore.
                requestData["c"] = Program.ProductInfo.TypeId + "_" + Program.ProductInfo.Is64;
            }

            string data = ""; 
            Exception exception = null;
            try {
                // Example: with a 7-second interval and a previous request 3 seconds ago, the
                // method waits 4 seconds; after 7 or more seconds it does not wait.
                TimeSpan sinceLastRequest = DateTime.UtcNow - _nextLicenseMessageClearTime;
                if (sinceLastRequest < MinLicenseMessageShowInterval) {
                    await Task.Delay(MinLicenseMessageShowInterval - sinceLastRequest);
                }
                // Set after any wait and before posting, so the next call measures from this
                // request's start.
                _nextLicenseMessageClearTime = DateTime.UtcNow;

                data = await _httpClient.Post(requestData);
                // A successful post resets the failure count, which ends OfflineMode, and records
                // a check-in time in Log.
                if (_consecutiveErrors != 0)
                    _consecutiveErrors = 0;
                Log.CheckIn();
            } catch (Exception x) {
                exception = x;
                // Each failure raises the count, which turns on OfflineMode and lengthens
                // ExtendMinLicenseMessageShowInterval.
                _consecutiveErrors++;
            }
            if(exception != null) {
                await Task.Delay(TimeSpan.FromMilliseconds(10));
                // The original exception is wrapped in TemplateTree after a 10 ms pause.
                throw new TemplateTree(exception);
            }

            // The reply is checked with the key set by SetServerPublicKey.
            return DeviceAttribute.ReducePlugin(data, License.LicenseServerPublicKey, true);
        }

        public void SetEntitlementTimes(DateTime first, DateTime second, DateTime third) {
            _licenseStore.SetTimes(first, second, third);
        }

        public void OnPromptForLicense(ILicense license) {
            _licensePromptForLicense(license);
        }

        public void RegisterLicense(Seldevel.Licensing.License licensingLicense) {
            _licensingManagedLicenses.Add(licensingLicense.ID, licensingLicense);
        }

        public DateTime ExtendMinLicenseMessageShowInterval(DateTime origTime) {
            // The offset in minutes is 5 plus 10 per consecutive error, counting at most 100
            // errors: 0 errors gives 5, 3 give 35, and the cap is 1005.
            int offset = 5 + (Math.Min(_consecutiveErrors, 100) * 10);
            var newTime = DateTime.UtcNow.AddMinutes(offset);
            // Returns whichever is later, so an existing later time is never brought forward.
            if (DateTime.Compare(origTime, newTime) > 0)
                return origTime;

            return newTime;
        }

        public Task<string> LicensePath(string path, bool addProfileDelimiter) {
            return _httpClient.GetLicensePath(path, addProfileDelimiter);
        }

        public void UpdateLicensePath(string path) {
            _httpClient.UpdateLicensePath(path);
        }

		public void ClearLicensingCache() {
			// Reloads only if the settings were already loaded; otherwise the next Licensing
			// access loads them lazily.
			if (_licensingLicenses != null) {
                _licensingLicenses = _message.LicensingSettings();
            }
		}

        public override void Dispose() {
            base.Dispose();
            // Only the current license is disposed here; other registered licenses are not.
            if(_licensingPublisherLicense != null) {
                _licensingPublisherLicense.Dispose();
            }
        }

        public string[] GetDebugInfo(bool incBundleValues = true, bool includeKey = true) {
            List<string> strings = new List<string>();
            License license = ((License)GetCurrent());
            // Both debug flags are passed as true, and the last check-in time from Log is appended
            // below.
            strings.AddRange(license.GetDebugInfo(true, true));

			strings.Add($"Last Check-in Time: {Log.LastCheckIn()}");

            return strings.ToArray();
        }

        private void AddExceptionLog(Exception ex) {
            // Target of Log.ExceptionLogged, hooked in the constructor.
            _contextExceptionLog(ex);
        }

        private void PublisherLicenseApplied(ILicense license) {
            // Hooked to LicenseApplied in the constructor, so each apply also raises
            // RemoteLicenseApplied when it has handlers.
            _licenseRemoteLicenseApplied?.Invoke(license);
        }
    }
}
