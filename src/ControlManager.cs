/*
 * Exposes license operations by forwarding each call, tagged with its member name, to the base
 * class: IncreaseActivity for blocking calls and HidePage for awaited ones. Most returned licenses
 * get ClearOutline(this) before they are handed out. The latest license is kept in licFetchTask.
 * GetRemoteLicense sets it when fetching, and OnRemoteLicenseApplied replaces it when a remote
 * apply event arrives, so GetCurrent can reuse it.
 */
using System;
using System.Threading.Tasks;
using Seldevel.Licensing;
using Remoting;

namespace IxdaRex
{
    public class ControlManager : Remotable, ILicenseService
    {
        public ControlManager(string optionsPath, IClientTransport cmdHandler)
            : base(optionsPath, cmdHandler)
        {
            // Subscribing here, through the custom accessor below, keeps licFetchTask and
            // LicenseApplied in step with licenses applied remotely.
            this.RemoteLicenseApplied += OnRemoteLicenseApplied;
        }

        public string[] GetDebugInfo(bool incBundleValues, bool includeKey)
        {
            return IncreaseActivity<string[]>(GetMemberName(nameof(GetDebugInfo)), incBundleValues, includeKey);

        }

        public event ConditionTree LicenseApplied;
        /// <summary>
        /// Handlers are not stored locally; add and remove pass them to the base class under the
        /// event's name.
        /// </summary>
        public event ConditionTree RemoteLicenseApplied
        {
            add { SubscribeEvent(value, nameof(RemoteLicenseApplied)); }
            remove { UnsubscribeEvent(value, nameof(RemoteLicenseApplied)); }
        }
        /// <summary>
        /// Holds the last fetched or pushed license; GetCurrent waits on it instead of fetching
        /// again.
        /// </summary>
        Task<RemoteLicense> licFetchTask;

        public async Task<RemoteLicense> GetRemoteLicense()
        {
            // The task is stored before awaiting, so a GetCurrent call made while the fetch is
            // pending waits on this same task.
            licFetchTask = HidePage<RemoteLicense>();
            var lic = await licFetchTask;
            lic?.ClearOutline(this);
            return lic;
        }

        void OnRemoteLicenseApplied(ILicense newLicense)
        {
            var lic = EditorScope.ReduceMethod(newLicense);
            lic?.ClearOutline(this);
            // Replacing the cache with a completed task lets GetCurrent return the pushed license
            // without a remote fetch.
            licFetchTask = Task.FromResult(lic);
            // Listeners receive the original newLicense, not the reduced lic.
            LicenseApplied?.Invoke(newLicense);
        }

        public bool CanApplyLicenseKey(string licenseKey, out TextFileLoader parsedKey, out string error)
        {
            return License.CanApplyLicenseKey(licenseKey, out parsedKey, out error);
        }

        public ILicense ValidateLicense()
        {
            var lic = IncreaseActivity<RemoteLicense>(GetMemberName(nameof(ValidateLicense)));
            lic.ClearOutline(this);
            return lic;
        }

        public async Task<ILicense> ValidateLicenseKey(string licenseKey, string username, string email, string overuseOverride)
        {
            var lic = await HidePage<RemoteLicense>(GetMemberName(nameof(ValidateLicenseKey)), licenseKey, username, email, overuseOverride);
            lic.ClearOutline(this);
            return lic;
        }

        public async Task<ILicense> HandlePowerUpUrl(Uri uri)
        {
            var lic = await HidePage<RemoteLicense>(GetMemberName(nameof(HandlePowerUpUrl)), uri);
            lic.ClearOutline(this);
            return lic;
        }

        public ILicense GetCurrent()
        {
            // Blocks the calling thread. If nothing is cached, or the cached task yields null, a
            // new fetch is started and waited on.
            return (licFetchTask?.GetAwaiter().GetResult()) ?? (GetRemoteLicense().GetAwaiter().GetResult());
        }

        public void ApplyLicense(string licenseID, LicenseStatusMode effectiveMode)
        {
            IncreaseActivity(GetMemberName(nameof(ApplyLicense)), licenseID, effectiveMode);
        }

        public ILicense ChangeEffectiveMode(LicenseStatusMode mode)
        {
            var retval = IncreaseActivity<RemoteLicense>(GetMemberName(nameof(ChangeEffectiveMode)), mode);
            retval.ClearOutline(this);
            return retval;
        }

        public void ApplyLicenseOnRestart(string licenseID, LicenseStatusMode mode)
        {
            IncreaseActivity(GetMemberName(nameof(ApplyLicenseOnRestart)), licenseID, mode);
        }

        public void ContinueOveruse(string licenseID)
        {
            IncreaseActivity(GetMemberName(nameof(ContinueOveruse)), licenseID);
        }

        public void RefreshFromServer(string licenseID)
        {
            IncreaseActivity(GetMemberName(nameof(RefreshFromServer)), licenseID);
        }
    }
}
