using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using Seldevel.Controller;
using Seldevel.Settings;
using Xunit;

namespace IxdaRex.Tests
{
    public class WebTests
    {
        static int Request(string authorization)
        {
            var middleware = new BasicAuthenticationMiddleware(() => (true, "admin", "pa:ss"));
            var context = new DefaultHttpContext();
            if (authorization != null)
                context.Request.Headers["Authorization"] = authorization;
            bool passed = false;
            middleware.Invoke(context, () => { passed = true; return Task.CompletedTask; }).Wait();
            return passed ? 200 : context.Response.StatusCode;
        }

        /// <summary>A GET that fails with the server's message (the web server answers an error as text).</summary>
        static async Task<string> Get(HttpClient web, string url)
        {
            var response = await web.GetAsync(url);
            var body = Encoding.GetEncoding("ISO-8859-1").GetString(await response.Content.ReadAsByteArrayAsync());
            Assert.True(response.IsSuccessStatusCode, url + ": " + body);
            return body;
        }

        static string Basic(string credentials) => "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(credentials));

        /// <summary>
        /// Enables the web server on a free loopback port in the server settings under dataFolder,
        /// as a user sets it, and returns the port.
        /// </summary>
        static int EnableWebServer(string dataFolder, Action<Seldevel.Settings.Server.WebServerSettings> set)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Directory.CreateDirectory(Path.Combine(dataFolder, "user-data"));
            var storage = new SettingStorage(Path.Combine(dataFolder, "user-data"), MethodQueue.ReadResourceFile);
            var serverSettings = storage.GetServerSettings();
            serverSettings.WebServerSettings.ServerEnabled = true;
            serverSettings.WebServerSettings.Port = port;
            set(serverSettings.WebServerSettings);
            storage.SaveServerSettings(serverSettings);
            return port;
        }

        /// <summary>
        /// The service with its web server enabled on a loopback port, as a user sets it in the
        /// server settings: the page, a running trace's JSON and its pause verb under /cmd, its
        /// graph as a PNG under /getimage, and a wrong password refused.
        /// </summary>
        [Fact]
        public async Task TheRunningServiceServesATraceOnItsWebPort()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-web-" + Guid.NewGuid().ToString("N"));
            int port = EnableWebServer(dataFolder, web =>
            {
                web.Authenticate = true;
                web.Username = "admin";
                web.Password = "secret";
            });

            try
            {
                using (var service = await EngineService.Start(dataFolder))
                using (var web = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") })
                {
                    var server = service.PingServer;
                    var id = server.CreateNewTrace("127.0.0.1", IPAddress.Parse("127.0.0.1"), null, null, TimeSpan.FromMilliseconds(200), null, true);
                    var collector = server.GetCollectorByID(id);
                    var route = new TaskCompletionSource<bool>();
                    collector.TraceHopEvent += args => { if (args.TraceComplete) route.TrySetResult(true); };
                    Assert.True(route.Task.Wait(TimeSpan.FromSeconds(30)));
                    string session = Uri.EscapeDataString(collector.SessionID);

                    Assert.Equal(HttpStatusCode.Unauthorized, (await web.GetAsync("")).StatusCode);
                    web.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(Basic("admin:wrong"));
                    Assert.Equal(HttpStatusCode.Unauthorized, (await web.GetAsync("")).StatusCode);
                    web.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(Basic("admin:secret"));
                    Assert.Contains("<html>", await web.GetStringAsync(""));

                    var trace = JObject.Parse(await Get(web, $"cmd?ID={session}&Hosts"));
                    Assert.Equal("127.0.0.1", (string)trace["Session"]["TargetIpAddress"]);
                    Assert.True((bool)trace["Session"]["Running"]);
                    Assert.Contains(trace["Hosts"], hop => (string)hop["TargetIpAddress"] == "127.0.0.1");

                    var image = Encoding.GetEncoding("ISO-8859-1").GetBytes(await Get(web, $"getimage?ID={session}"));
                    Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Take(4));

                    var paused = JObject.Parse(await Get(web, $"cmd/stoptrace?ID={session}"));
                    Assert.False((bool)paused["Session"]["Running"]);
                    Assert.Equal(CollectorStatus.Paused, collector.GetStatus());
                    server.CloseCollector(id);
                }
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }

        /// <summary>
        /// The dashboard's JSON for a query that names no session, from the web server of a
        /// running service.
        /// </summary>
        static async Task<JObject> Dashboard(string query)
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-web-" + Guid.NewGuid().ToString("N"));
            int port = EnableWebServer(dataFolder, web => web.Authenticate = false);
            try
            {
                using (await EngineService.Start(dataFolder))
                using (var web = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") })
                    return JObject.Parse(await Get(web, "cmd" + query));
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }

        [Fact]
        public async Task ColumnWidthsWithNoSessionGivenReachTheAllTargetsSummary()
        {
            Assert.Equal(50.0, (double)(await Dashboard("?col_widths&width_col1=50&columns"))["Columns"][0]["average_speed"]);
        }

        [Fact]
        public async Task TimeGraphPeriodWithNoSessionGivenReachesTheAllTargetsSummary()
        {
            Assert.Equal(60.0, (double)(await Dashboard("?TimeGraphPeriod=60"))["Session"]["TimeGraphPeriod"]);
        }

        [Fact]
        public void BasicAuthenticationLetsOnlyTheRightCredentialsThrough()
        {
            Assert.Equal(401, Request(null));
            Assert.Equal(200, Request(Basic("admin:pa:ss")));
            Assert.Equal(401, Request(Basic("admin:pa")));
            Assert.Equal(401, Request("Bearer x"));
        }
    }
}
