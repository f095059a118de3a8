/*
 * Builds an AppArguments from the process command line. A case-insensitive fluent parser fills the
 * protocol URL, trace targets and engine mode, then a manual pass over the raw arguments adds file
 * paths and overrides switches. The no-argument Parse passes Environment.GetCommandLineArgs to the
 * array overload, so the executable path is among the scanned items. The manual checks match whole
 * lower-cased tokens, so a switch with anything attached to it is not matched.
 */
using Fclp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace IxdaRex.WPF {
    public class AppArguments {

        [FlagsAttribute] public enum EngineModeValue { Auto = 0x0, BuiltIn = 0x1, BuiltInRemote = 0x2, LocalService = 0x3, Service = 0x4, Client = 0x5 }
        [FlagsAttribute] public enum ActionVerb { None = 0x0, InstallService = 0x1, UninstallService = 0x2, UpdateService = 0x4, RegServer = 0x5, UnRegServer = 0x6 }

        public string IxdaRexProtocolUrl { get; set; }
        public List<string> TraceTargets { get; set; }
        public string LoadPP2File { get; set; }
        public string LoadPPWSFile { get; set; }

        public EngineModeValue EngineMode { get; set; }
        /// <summary>
        /// Stays ActionVerb.None, the default, unless one of the dash switches checked at the end
        /// of Parse is present.
        /// </summary>
        public ActionVerb ServiceCommand { get; set; }

        public AppArguments() {
        }

        public static AppArguments Parse() {
            return Parse(Environment.GetCommandLineArgs());
        }

        public static AppArguments Parse(string[] args1) {

            var parser = new FluentCommandLineParser<AppArguments>
            {
                IsCaseSensitive = false
            };

            parser.Setup(args => args.IxdaRexProtocolUrl)
                .As("protocol_url");

            parser.Setup(arg => arg.TraceTargets)
                .As("target")
                .WithDescription("Use /target multiple time to add multiple traces.");

            parser.Setup(arg => arg.EngineMode)
                .As("service")
                .WithDescription("Run as Service");
            
            // Showing help blocks on the message box and then ends the process with exit code 0,
            // so Parse never returns in that case.
            // Without WPF (Mono) the help goes to the console only.
            parser.SetupHelp("?", "/help").Callback(text => { Console.WriteLine(text); try { ShowHelp(text); } catch (FileNotFoundException) { } Environment.Exit(0);})
                .WithHeader($"IxdaRex v{Assembly.GetExecutingAssembly().GetName().Version}")
                .WithCustomFormatter(new MyFormatter());

            var result = parser.Parse(args1);

            var r = parser.Object;
            // Picks the first argument with a .nm2 extension, in any letter case, whose full path
            // (resolved against the current directory) names an existing file, otherwise null.
            // Example: with 'a.NM2' missing and 'b.nm2' present, the result is the full path of
            // b.nm2.
            r.LoadPP2File = args1.Where(a =>
            {
                var ext = Path.GetExtension(a)?.ToLower();
                return ext == ".nm2";
            }).Select(a => Path.GetFullPath(a)).FirstOrDefault(a => File.Exists(a));
            // Same rule for .ppws, so one command line can supply both a .nm2 and a .ppws file.
            r.LoadPPWSFile = args1.Where(a =>
            {
                var ext = Path.GetExtension(a)?.ToLower();
                return ext == ".ppws";
            }).Select(a => Path.GetFullPath(a)).FirstOrDefault(a => File.Exists(a));

            var al = args1.Select(a => a.ToLower());

            // Exact token check that sets Service whatever the parser put in EngineMode for the
            // service option.
            if(al.Contains("/service"))
                r.EngineMode = EngineModeValue.Service;

            // Only one verb is kept, chosen in this order: with both -uninstallservice and
            // -installservice present, InstallService wins.
            if (al.Contains("-installservice"))
                r.ServiceCommand = ActionVerb.InstallService;
            else if (al.Contains("-updateservice"))
                r.ServiceCommand = ActionVerb.UpdateService;
            else if (al.Contains("-uninstallservice"))
                r.ServiceCommand = ActionVerb.UninstallService;
            else if (al.Contains("-regserver"))
                r.ServiceCommand = ActionVerb.RegServer;
            else if (al.Contains("-unregserver"))
                r.ServiceCommand = ActionVerb.UnRegServer;

            return r;
        }

        /// <summary>
        /// MessageBox.Show blocks until the user closes the box.
        /// </summary>
        private static void ShowHelp(string text) {
            var resultx = MessageBox.Show(text);
        }
    }
}
