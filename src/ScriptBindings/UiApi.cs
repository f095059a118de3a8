using System;

namespace ScriptBindings
{
    /// <summary>
    /// What a configuration page's scripts ask of the window that shows it (the page's Actions): test
    /// a Magneto or Sentry configuration, install the Sentry driver, enter a licence, open a support
    /// ticket. Each call raises the event the window handles.
    /// </summary>
    public class UiApi
    {
        public event Action<string> TestMagnetoRequested;
        public event Action<string> TestSentinelRequested;
        public event Action InstallDriverRequested;
        public event Action LicenseRequested;
        public event Action SupportRequested;

        public void TestMagneto(string target)
        {
            TestMagnetoRequested?.Invoke(target);
        }

        public void TestSentinel(string target)
        {
            TestSentinelRequested?.Invoke(target);
        }

        public void InstallDriver()
        {
            InstallDriverRequested?.Invoke();
        }

        public void RequestLicense()
        {
            LicenseRequested?.Invoke();
        }

        public void RequestSupport()
        {
            SupportRequested?.Invoke();
        }
    }
}
