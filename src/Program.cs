/*
 * Sends form-encoded POST requests to a license endpoint over HttpClient. The URL defaults to
 * OptionsManager.versionLength. It is replaced by the desComNickname setting only when
 * FileService.BackdoorEnabled is set and that value is non-null. Post, used by GetLicensePath,
 * waits up to 10 seconds and returns the response body. UpdateLicensePath blocks for up to 2
 * seconds and discards the response.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    public class ConnectionScope : BitmapEditor
    {
        /// <summary>
        /// Setting this to false makes Post throw before any request is made; UpdateLicensePath
        /// does not check it.
        /// </summary>
        public bool ConnectionAllowed = true;

        public ConnectionScope()
        {
        }

        public async Task<string> Post(Dictionary<string, string> values)
        {
            if (!ConnectionAllowed)
                throw new TemplateTree(new Exception("licApacheReqErrStr"));

            string licEngineUrl = OptionsManager.versionLength;
            if (FileService.BackdoorEnabled)
            {
                if (FileService.ReduceMethod.Value<string>("desComNickname") != null)
                {
                    licEngineUrl = FileService.ReduceMethod.Value<string>("desComNickname");
                }
            }

            HttpClient client = new HttpClient();
            var cts = new CancellationTokenSource();
            var content = new FormUrlEncodedContent(values);
            // The token cancels the request after 10 seconds, and the cancellation surfaces as an
            // exception from the awaited PostAsync.
            cts.CancelAfter(TimeSpan.FromMilliseconds(10000));

            var response = await client.PostAsync(licEngineUrl, content, cts.Token);
            // EnsureSuccessStatusCode throws on a non-success status, so the body is read only for
            // successful responses.
            var responseString = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();

            return responseString;
        }

        public async Task<string> GetLicensePath(string command, bool includeCred)
        {
            var ssiFormValues = new Dictionary<string, string>();
            // The credential field is sent only on request. UpdateLicensePath always includes it.
            if (includeCred)
            {
                ssiFormValues["V1052"] = "licApacheMftMsg";
            }

            ssiFormValues["V1002"] = command;

            // Example: GetLicensePath(cmd, false) posts only V1002=cmd, and with true it posts
            // V1052 as well.
            return await this.Post(ssiFormValues);
        }

        public void UpdateLicensePath(string message)
        {
            var ssiFormValues = new Dictionary<string, string>();
            ssiFormValues["V1052"] = "licApacheMftMsg";
            ssiFormValues["V1002"] = message;

            // Uses the same URL selection rule as Post.
            string licEngineUrl = OptionsManager.versionLength;//default
            if (FileService.BackdoorEnabled)
            {
                if (FileService.ReduceMethod.Value<string>("desComNickname") != null)
                {
                    licEngineUrl = FileService.ReduceMethod.Value<string>("desComNickname");
                }
            }

            HttpClient client = new HttpClient();
            var cts = new CancellationTokenSource();
            var content = new FormUrlEncodedContent(ssiFormValues);
            cts.CancelAfter(TimeSpan.FromMilliseconds(2000));   //use cancelation token cts to abort in event of client no-response 
            // Result blocks the caller until a response arrives or the 2-second token cancels the
            // request; the response is not inspected.
            var response = client.PostAsync(licEngineUrl, content, cts.Token).Result;  //wait for response
        }
    }
}
