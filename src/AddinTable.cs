/*
 * Checks a remote server for a newer product version and tells the user. ReduceMethod decides
 * whether to query at all. It posts the running version, with optional stored credentials, to the
 * URL from BuildVersionCheckUrl, and saves the raw response and check time in the DriveEditor
 * settings. If the request fails or is skipped, the last saved response is reused. The response's
 * UpdateNeeded value then chooses between a modal ControlCollection dialog and, for manual checks,
 * a plain message box.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using Seldevel.Licensing;

namespace IxdaRex
{
    public static class AddinTable
    {
        /// <summary>
        /// userInitiated separates a manual check, which always queries the server and throws when
        /// no answer is available, from an automatic one, which obeys NotifyVersionMethod and the
        /// daily throttle.
        /// </summary>
        public static async void ReduceMethod(DriveEditor settings, ILicense license, bool userInitiated)
        {
            ContextSet versionInfo = null;
            bool newVersionFound = false;
            if (!userInitiated && settings.NotifyVersionMethod == IxdaRex.WPF.NotifyVersionMethod.Never)
                return;
            bool checkOnline = true;
            // Automatic checks skip the network when the last check is under a day old and the
            // stored version still equals the running product's UpdateMemory. For example, a check
            // at 09:00 suppresses another until 09:00 the next day, unless the version changes.
            if (!userInitiated) // only check version occasionally
            {
                DateTime versionCheckDate = settings.LastVersionCheckDate;
                if (versionCheckDate.AddDays(1) >= DateTime.UtcNow && PackageManager.ProductInfo.AboutInfo.UpdateMemory == settings.LastCheckedVersionNumber)
                    checkOnline = false;
            }
            if (checkOnline)
            {
                using (HttpClient client = new HttpClient())
                {
                    string versionCheckUrl = BuildVersionCheckUrl(license);
                    var parameterList = new Dictionary<string, string> { { ImageStream.ReduceMethod(123078), PackageManager.ProductInfo.AboutInfo.UpdateMemory } };

                    if (userInitiated)
                    {
                        parameterList.Add(ImageStream.ReduceMethod(170709), ImageStream.ReduceMethod(51953));
                    }

                    // These optional credentials are read from the FileService.ReduceMethod JSON
                    // token. When a user name is present, the user name and password are formatted
                    // together, Base64-encoded and sent as the Authorization header.
                    string userName = FileService.ReduceMethod.Value<string>(ImageStream.ReduceMethod(170720));
                    string password = FileService.ReduceMethod.Value<string>(ImageStream.ReduceMethod(170761));

                    if (!string.IsNullOrEmpty(userName))
                    {
                        var byteArray = System.Text.Encoding.ASCII.GetBytes(string.Format(ImageStream.ReduceMethod(48580), userName, password));
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(ImageStream.ReduceMethod(6625), Convert.ToBase64String(byteArray));
                    }

                    // make sure we don't wait more than 8 seconds. If we let this take too long then the SplashScreen will appear to be frozen badly!
                    using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromMilliseconds(8000)))
                    {
                        try
                        {
                            // Any exception here, such as the 8-second cancellation, a network
                            // error or unparsable JSON, falls into the empty catch. That leaves
                            // versionInfo null and none of the settings below are written.
                            var response = await client.PostAsync(versionCheckUrl, new FormUrlEncodedContent(parameterList), cts.Token);
                            var responseString = await response.Content.ReadAsStringAsync();
                            versionInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ContextSet>(responseString);
                            settings.LastVersionCheckDate = DateTime.UtcNow;
                            settings.LastCheckedVersionNumber = PackageManager.ProductInfo.AboutInfo.UpdateMemory;
                            // In NextVersion mode, NewVersion is compared with the previously
                            // saved response, so the raw response must be stored only after this
                            // block. A difference switches the mode back to Normal and sets the
                            // delay a minute in the past, so the notice is due at once. A missing
                            // or unreadable earlier response is ignored.
                            if (settings.NotifyVersionMethod == IxdaRex.WPF.NotifyVersionMethod.NextVersion)
                            {
                                // compare to see if it's changed
                                try
                                {
                                    // Last time we saved we must have found a new one
                                    var lastVersion = Newtonsoft.Json.JsonConvert.DeserializeObject<ContextSet>(settings.LastVersioncheckResults);
                                    if (versionInfo.NewVersion != lastVersion.NewVersion)
                                    {
                                        newVersionFound = true;
                                        settings.NotifyVersionMethod = IxdaRex.WPF.NotifyVersionMethod.Normal;
                                        settings.DelayVersionNotificationTill = DateTime.UtcNow.AddMinutes(-1);
                                    }
                                }
                                catch
                                {
                                }
                            }

                            settings.LastVersioncheckResults = responseString;
                            settings.UncheckGroup();
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // With no fresh response, an automatic check falls back to the last saved response, or
            // to an empty ContextSet if that cannot be parsed.
            if (versionInfo == null)
            {
                if (userInitiated)
                    throw new Exception(ImageStream.ReduceMethod(170802)); // unable to check for new versions right now

                try
                {
                    var results = settings.LastVersioncheckResults;
                    versionInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ContextSet>(results);
                }
                catch
                {
                    versionInfo = new ContextSet();
                }
            }

            bool showMine = false;
            // Deserialization can yield null. Only the two UpdateNeeded values below lead to the
            // dialog.
            if (versionInfo != null)
                showMine = versionInfo.UpdateNeeded == ImageStream.ReduceMethod(171032) || versionInfo.UpdateNeeded == ImageStream.ReduceMethod(171039);

            if (showMine)
            {
                // An automatic check gets past this point only if a new version was just found in
                // NextVersion mode, or if the mode is Normal and DelayVersionNotificationTill has
                // passed. For example, Normal mode with the delay an hour ahead returns here.
                if (!userInitiated && !(settings.NotifyVersionMethod == IxdaRex.WPF.NotifyVersionMethod.NextVersion & newVersionFound) &&
                    (settings.NotifyVersionMethod != IxdaRex.WPF.NotifyVersionMethod.Normal || !(settings.DelayVersionNotificationTill < DateTime.UtcNow)))
                    return; // not our turn yet

                // EligibilityDate is multiplied by 1000 before conversion, so 1,600,000,000 is
                // passed as 1,600,000,000,000.
                var eligibilityDate = PluginLoader.ClearTemplate(versionInfo.EligibilityDate * 1000);
                string message = versionInfo.FreeMessage;
                // No license or free mode keeps FreeMessage. Otherwise a subscription, maintenance
                // still running, or maintenance lasting at least until the eligibility date
                // selects ValidMessage, and any other case selects ExpiredMessage.
                if (license != null)
                {
                    if (license.IsFreeMode() == false)
                    {
                        message = (license != null && (license.IsSubscription || license.MaintenanceGoodThrough > DateTime.UtcNow || license.MaintenanceGoodThrough >= eligibilityDate)) ? versionInfo.ValidMessage : versionInfo.ExpiredMessage;
                    }
                }

                if (message == null)
                    throw new Exception(ImageStream.ReduceMethod(171052));

                if (!userInitiated)
                {
                    // This is happening invisibly at SplashScreen, almost certainly. If we open a modal window here,
                    // it can get focus away from the splashscreen and break the app.
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }

                var answer = new ControlCollection(message, versionInfo.DownloadUrl, settings) { Owner = IxdaRex.WPF.MainWindow.Instance }.ShowDialog();
            }
            else if (userInitiated)
            {
                var result = MessageBox.Show(versionInfo.ValidMessage ?? ImageStream.ReduceMethod(171113), MethodQueue.AppName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The license category starts at a default and changes only for non-free licenses. An
        /// active trial picks one of two values by EntitledMode; otherwise an entitled license
        /// picks a third.
        /// </summary>
        private static string BuildVersionCheckUrl(ILicense license)
        {
            string licenseType = ImageStream.ReduceMethod(110724);
            if (license != null)
            {
                if (license.IsFreeMode() == false)
                {
                    if (license.ActiveTrial)
                    {
                        if (license.EntitledMode == LicenseStatusMode.Standard)
                            licenseType = ImageStream.ReduceMethod(15030);
                        else
                            licenseType = ImageStream.ReduceMethod(110727);
                    }
                    else if (license.Entitled)
                        licenseType = ImageStream.ReduceMethod(110730);
                }
            }

            string version = Uri.EscapeDataString(PackageManager.ProductInfo.AboutInfo.Version.ToString());
            // The configured server, or OptionsManager.nextVariable when none is set, is split at
            // the first '?' and its trailing slashes are trimmed. For example, host/api/?k=1 gives
            // server host/api and query k=1, and both go into the format template.
            string server = FileService.ReduceMethod.Value<string>(ImageStream.ReduceMethod(110733)) ?? OptionsManager.nextVariable;
            string[] serverParts = server.Split(new[] { '?' }, 2);
            server = serverParts[0].TrimEnd('/');
            string query = serverParts.Length > 1 ? serverParts[1] : "";
            return string.Format(ImageStream.ReduceMethod(110764), server, licenseType, version, query);
        }
    }
}
