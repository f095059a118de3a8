using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Seldevel.Licensing;
using Seldevel.Utils;

namespace IxdaRex
{
    public class ContextProvider: CommandAttribute
    {
        private readonly ILicense licenseReference;

        private readonly string productInfo;

        public ContextProvider(ILicense licRef, string authToken)
        {
            licenseReference = licRef;
            productInfo = authToken;
        }

        public async Task<string> ReduceMethod(Stream dataStream,  MenuItemToken token)
        {
            var shareServer = FileService.BackdoorEnabled
                ? FileService.ReduceMethod["ShareAPIServer"] != null
                    ? (string) FileService.ReduceMethod["ShareAPIServer"]
                    : "upload-service.example"
                : "upload-service.example";

            var rangeStart = token.sy.FocusLeftTime;
            var rangeEnd = token.sy.FocusRightTime;

            //Safeguarding
            var fullRangeStat = token.ReduceDialog(new int[] { token.TargetHost.HostID }, token.sy.OldestTrace, token.sy.MostRecentTrace).Stats[0];
            var focusStat = token.ReduceDialog(
                new int[] { token.TargetHost.HostID },
                token.sy.FocusLeftTime,
                token.sy.FocusRightTime).Stats[0];

            var packetCount = focusStat.StatDefs.TotalPacketCount[focusStat, 0];

            if (fullRangeStat.StatDefs.TotalPacketCount[fullRangeStat, 0] <= 10000)
            {
                packetCount = 10000;
                rangeStart = token.sy.OldestTrace;
                rangeEnd = token.sy.MostRecentTrace;
            }
            else
            {
                while (packetCount < 10000 || packetCount > 50000)
                {
                    if (packetCount < 10000)
                    {
                        //The selection cannot be too small
                        if (rangeStart > token.sy.OldestTrace)
                        {
                            rangeStart = rangeStart.Subtract(new TimeSpan(rangeEnd.Ticks - rangeStart.Ticks));
                        }
                        else
                        {
                            rangeStart = token.sy.OldestTrace;
                        }

                        if (rangeEnd < token.sy.MostRecentTrace)
                        {
                            rangeEnd = rangeEnd.Add(new TimeSpan(rangeEnd.Ticks - rangeStart.Ticks));
                        }
                        else
                        {
                            rangeEnd = token.sy.MostRecentTrace;
                        }
                    }
                    else if (packetCount > 50000) //the selection cannot be too large
                    {
                        rangeStart = rangeStart.Add(new TimeSpan((rangeEnd.Ticks - rangeStart.Ticks) / 4));
                    }


                    focusStat = token.ReduceDialog(new int[] { token.TargetHost.HostID }, rangeStart, rangeEnd).Stats[0];
                    packetCount = focusStat.GetValue<int>(focusStat.StatDefs.TotalPacketCount, 0);

                    if (rangeEnd == token.sy.MostRecentTrace && rangeStart == token.sy.OldestTrace)
                    {
                        break;
                    }
                }
            }

            //Load
            var imgData = new MemoryStream();
            await token.FindEmulator(imgData, packetCount, rangeStart, rangeEnd);
            var screenData = imgData.ToArray();


            //Encrypt the hash of the data
            var dataHash = SHA256.Create().ComputeHash(dataStream);

            using (var aesAlg = Aes.Create())
            {
                var iv = Encoding.UTF8.GetBytes("<share-encryption-key>");
                Array.Resize(ref iv, 16);
                var key = new Rfc2898DeriveBytes("<share-encryption-password>", Encoding.UTF8.GetBytes("<share-encryption-key>")).GetBytes(16);


                // Create an encryptor to perform the stream transform.
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                using (var encryptor = aesAlg.CreateEncryptor(key, iv))
                using (var ms = new MemoryStream())
                using (var cryptoStream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
#pragma warning disable RCS1090
                    cryptoStream.Write(dataHash, 0, dataHash.Length);
#pragma warning restore RCS1090
                    cryptoStream.Close();
                    dataHash = ms.ToArray();
                }

            }

            using (var httpClient = new HttpClient())
            using (var form = new MultipartFormDataContent())
            {
                form.Add(new StringContent(token.SessionID), "dataFileName");
                form.Add(new StringContent(productInfo), "authToken");
                form.Add(new StringContent(Convert.ToBase64String(dataHash)), "imgSHA");
                form.Add(new StringContent(licenseReference?.LicenseKeyCode ?? ""), "licenseCode");
                form.Add(new StringContent(licenseReference?.EffectiveMode.ToString() ?? ""), "CurrentMode");
                form.Add(new StringContent(PackageManager.ProductInfo.AboutInfo.Version.ToString()), "AppVersion");
                var targetDesc = token.TargetHost.PreferredName;

                if (token.GeneralSettings.IncludeSettingsNameInTargetDesc &&
                    (licenseReference.IsProMode()))
                {
                    var currentTabName = token.TargetHost.PreferredName;
                    targetDesc = string.Format(
                        token.TranslateText(TextKey.BOKeywords_CaptureDialog_TitleBarText_TabAccountSetting),
                        currentTabName, await token.ChangeFile());
                }

                form.Add(new StringContent(targetDesc ?? ""), "Target");

                var imgContent = new ByteArrayContent(screenData);
                imgContent.Headers.ContentDisposition =
                    new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
                imgContent.Headers.ContentDisposition.Name = "\"screenshot\"";
                imgContent.Headers.ContentDisposition.FileName =
                    "\"InstantShareURL_Image.png\"";
                form.Add(imgContent);

                dataStream.Seek(0, SeekOrigin.Begin);
                var dataStreamContent = new StreamContent(dataStream);
                dataStreamContent.Headers.ContentDisposition =
                    new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
                dataStreamContent.Headers.ContentDisposition.Name = "\"screenshot\"";
                dataStreamContent.Headers.ContentDisposition.FileName =
                    "\"InstantShareURL_Data\"";
                form.Add(dataStreamContent);

                var result = await httpClient.PostAsync(shareServer.CombinePath("/p/api/share/"), form);

                result.EnsureSuccessStatusCode();

                //Close the http
                httpClient.Dispose();

                var resultString = await result.Content.ReadAsStringAsync();

                var resultObj = JObject.Parse(resultString).GetValue("URL");

                if (resultObj != null)
                {
                    return shareServer.Resolve((string) resultObj);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
