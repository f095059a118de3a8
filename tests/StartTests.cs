using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IxdaRex.WPF;
using Remoting;
using Xunit;

namespace IxdaRex.Tests
{
    public class StartTests
    {
        [Fact]
        public async System.Threading.Tasks.Task ServiceListensHandsShakesAndStopsOnCtrlC()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-start-" + Guid.NewGuid().ToString("N"));
            var program = new Uri(typeof(AppArguments).Assembly.CodeBase).LocalPath; // the runner shadow-copies assemblies
            var start = new ProcessStartInfo("mono", $"\"{program}\" /service")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["IXDAREX_DATA"] = dataFolder;
            using (var service = System.Diagnostics.Process.Start(start))
            {
                var output = new System.Text.StringBuilder();
                var running = new ManualResetEventSlim();
                service.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); if (e.Data == "The service is running.") running.Set(); };
                service.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                service.BeginOutputReadLine();
                service.BeginErrorReadLine();
                try
                {
                    running.Wait(TimeSpan.FromSeconds(60));
                    Assert.False(service.HasExited, output.ToString());
                    RemoteHelper.Init(ConstructType.Client);
                    using (var client = new BasicTcpClient(new APIInfo("IxdaRex5", 1, 1)))
                    {
                        var handshake = await client.Connect("127.0.0.1", StoreStream._portNumber);
                        Assert.NotNull(handshake);
                        Assert.NotNull(client.GetSingletonServiceIDByName("3a7ea744-582c-4695-a26d-e1949a1a52b0"));
                    }

                    System.Diagnostics.Process.Start("kill", "-INT " + service.Id).WaitForExit();
                    Assert.True(service.WaitForExit(30000));
                    Assert.Equal(0, service.ExitCode);
                    var log = File.ReadAllText(Path.Combine(dataFolder, "user-data", OptionsInfo.LogFileName));
                    Assert.Contains("Initialized", log);
                    Assert.Contains("Closed Server Transport", log);
                }
                finally
                {
                    if (!service.HasExited)
                        service.Kill();
                    if (Directory.Exists(dataFolder))
                        Directory.Delete(dataFolder, true);
                }
            }
        }

        [Fact]
        public void ArgumentsGiveTargetsModeFirstServiceCommandAndSessionFile()
        {
            var session = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nm2");
            File.WriteAllText(session, "");
            try
            {
                var args = AppArguments.Parse(new[] { "IxdaRex.exe", "/target", "a.example", "/target:b.example", "-updateservice", "/SERVICE", "-installservice", "missing.ppws", session });

                Assert.Equal(new[] { "a.example", "b.example" }, args.TraceTargets);
                Assert.Equal(AppArguments.EngineModeValue.Service, args.EngineMode);
                Assert.Equal(AppArguments.ActionVerb.InstallService, args.ServiceCommand);
                Assert.Equal(session, args.LoadPP2File);
                Assert.Null(args.LoadPPWSFile);
            }
            finally
            {
                File.Delete(session);
            }
        }

        /// <summary>
        /// -regserver registers the link protocol with a command that starts the program itself with the link,
        /// in Mono's registry (XML files under ~/.mono/registry).
        /// </summary>
        [Fact]
        public void RegServerRegistersAProtocolCommandThatStartsTheProgram()
        {
            var home = Path.Combine(Path.GetTempPath(), "ixdarex-regserver-" + Guid.NewGuid().ToString("N"));
            var program = new Uri(typeof(AppArguments).Assembly.CodeBase).LocalPath;
            var start = new ProcessStartInfo("mono", $"\"{program}\" -regserver") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["IXDAREX_DATA"] = Path.Combine(home, "data");
            try
            {
                using (var job = System.Diagnostics.Process.Start(start))
                {
                    Assert.True(job.WaitForExit(60000));
                    Assert.Equal(0, job.ExitCode);
                }
                var command = Directory.GetFiles(Path.Combine(home, ".mono", "registry"), "values.xml", SearchOption.AllDirectories)
                    .Single(file => file.EndsWith(Path.Combine("shell", "open", "command", "values.xml")));
                var value = System.Xml.Linq.XDocument.Load(command).Root.Elements("value").Single(v => (string)v.Attribute("name") == "");
                Assert.Equal($"\"{program}\" \"%1\"", value.Value);
            }
            finally
            {
                if (Directory.Exists(home))
                    Directory.Delete(home, true);
            }
        }

        [Fact]
        public void ExceptionLogKeepsOneBundleATraceAndATimeAnOccurrence()
        {
            var logFile = Path.GetTempFileName();
            try
            {
                var log = new FormStack(logFile, path => { });
                Seldevel.ExceptionManagement.ExceptionBundle first = null, again = null, other = null;
                for (int i = 0; i < 2; i++)
                {
                    try { throw new InvalidOperationException("same place " + i); }
                    catch (Exception ex) { if (i == 0) first = new Seldevel.ExceptionManagement.ExceptionBundle(ex); else again = new Seldevel.ExceptionManagement.ExceptionBundle(ex); }
                }
                try { throw new InvalidOperationException("elsewhere"); }
                catch (Exception ex) { other = new Seldevel.ExceptionManagement.ExceptionBundle(ex); }

                log.UncheckGroup(first);
                log.UncheckGroup(again);
                log.UncheckGroup(other);

                var state = Newtonsoft.Json.JsonConvert.DeserializeObject<Seldevel.ExceptionManagement.ExceptionLogState>(File.ReadAllText(logFile));
                Assert.Equal(2, state.Bundles.Count);
                Assert.Contains(state.Bundles, b => b.Id == again.Id && b.ShortDisplayMessage == "same place 1");
                Assert.Equal(new[] { 2, 1 }, state.Occurrences.Select(o => o.OccurrenceTimestamps.Count).ToArray());
                log.Dispose();
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        /// <summary>
        /// The support ticket zips the exception log and empties it once the ticket is sent; a
        /// bundle logged between the two stays in the log, and a log unchanged since the zip is
        /// emptied.
        /// </summary>
        [Fact]
        public void ExceptionLogKeepsABundleLoggedAfterItsZipWasBuilt()
        {
            var logFile = Path.GetTempFileName();
            try
            {
                var log = new FormStack(logFile, path => { });
                Seldevel.ExceptionManagement.ExceptionBundle zipped = null, later = null;
                try { throw new InvalidOperationException("zipped"); }
                catch (Exception ex) { zipped = new Seldevel.ExceptionManagement.ExceptionBundle(ex); }
                try { throw new ArgumentException("logged after the zip"); }
                catch (Exception ex) { later = new Seldevel.ExceptionManagement.ExceptionBundle(ex); }

                log.UncheckGroup(zipped);
                var zip = log.UpdateMemory();
                log.UncheckGroup(later);
                zip.ReduceMethod();

                var state = Newtonsoft.Json.JsonConvert.DeserializeObject<Seldevel.ExceptionManagement.ExceptionLogState>(File.ReadAllText(logFile));
                Assert.True(state != null && state.Bundles.Any(b => b.Id == later.Id), "the bundle logged after the zip was emptied with the zipped log");

                log.UpdateMemory().ReduceMethod();
                Assert.Equal(0, new FileInfo(logFile).Length);
                log.Dispose();
            }
            finally
            {
                File.Delete(logFile);
            }
        }
    }
}
