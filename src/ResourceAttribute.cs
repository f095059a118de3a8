/*
 * Wraps a Jint engine that runs script text with named host values and tracks the executing
 * statement, so that error text can report the line, column and source line. Values added through
 * ReduceMethod are kept in nb so that CopyPciture can apply them again each time it builds a fresh
 * engine. Scripts given to ViewResource accumulate in nf and script, and the combined text is
 * passed to HidePage.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using Jint.Native;
using Jint.Native.Array;
using Jint.Native.Date;
using Jint.Native.Function;
using Newtonsoft.Json;
using Jint;
using Jint.Parser;
using Jint.Parser.Ast;
using Jint.Runtime.Debugger;

namespace IxdaRex
{
    public partial class ProcessProvider
    {
        public ParserOptions mx = new ParserOptions();
		
		/// <summary>
		/// Must be set before any instance is constructed, or the constructor throws; CopyPciture
		/// exposes it to scripts under a fixed name.
		/// </summary>
		public static string currentWrapper;

        private bool debugEnabled;
        private IEnumerable<Type> allowedAssemblies;
        private Action<Options> onConfigure;
		private string engineName = "";
        public Dictionary<string,object> nb = new Dictionary<string, object>();
        public Func<int, string> nc;
        private Location lastLocation;
        private Engine engine;
        /// <summary>
        /// Holds each distinct code string seen so far; when it is empty, the next EditReference or
        /// ViewResource call treats its code as the first script.
        /// </summary>
        public List<string> nf = new List<string>();

		private string script = "";
        public ProcessProvider(Action<Options> configure = null, IEnumerable<Type> assemblies = null, bool debug = false)
        {
            if (currentWrapper == null)
            {
                throw new Exception(StoreTree.ClearTextFile(3495));
            }

            DebugEnabled = debug;
            AllowedAssemblies = assemblies;
            OnConfigure = configure;

            nc = BatchBuildPage;

            CopyPciture();
        }

        public bool DebugEnabled
        {
            get { return debugEnabled; }
            set { debugEnabled = value; }
        }

        public IEnumerable<Type> AllowedAssemblies
        {
            get { return allowedAssemblies; }
            set { allowedAssemblies = value; }
        }

        public Action<Options> OnConfigure
        {
            get { return onConfigure; }
            set { onConfigure = value; }
        }

        public string EngineName
        {
            get { return engineName; }
            set { engineName = value; }
        }

        public ProcessProvider ReduceMethod(string name, object value)
        {
            if (nb.ContainsKey(name))
                nb[name] = value;
            else
                nb.Add(name, value);

            // Setting the value on the current engine makes it visible at once, and keeping it in
            // nb preserves it after CopyPciture replaces the engine.
            JintEngine.SetValue(name, value);

            return this;
        }

        public void CopyPciture()
        {
            JintEngine = new Engine(ConfigureOptions);

            JintEngine.Step += OnStep;

            JintEngine.SetValue(StoreTree.ClearTextFile(3179),
                new Action<object>(BreakDebugger));

            JintEngine.SetValue(StoreTree.ClearTextFile(3194),
                new Action<string>(System.Console.WriteLine));

            JintEngine.SetValue(StoreTree.ClearTextFile(3201), new ScriptEngine.JavascriptHelper());

            JintEngine.SetValue(StoreTree.ClearTextFile(3214), currentWrapper);

            foreach (KeyValuePair<string,object> item in nb)
            {
                JintEngine.SetValue(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Runs before each statement because ConfigureOptions turns debug mode on; StepMode.Into
        /// keeps stepping inside nested calls, and the saved location feeds LoadPackage and
        /// HandleError.
        /// </summary>
        private StepMode OnStep(object sender, DebugInformation info)
        {
            lastLocation = info.CurrentStatement.Location;
            return StepMode.Into;
        }

        /// <summary>
        /// Returns -1 until a statement has been reached; after that, it returns the start line of
        /// the last statement.
        /// </summary>
        public int LoadPackage
        {
            get
            {
                var loc = lastLocation;
                if (loc == null) return -1;
                return loc.Start.Line;
            }
        }

        public Engine JintEngine
        {
            get { return engine; }
            private set { engine = value; }
        }

        void BreakDebugger(object value)
        {
            if (Debugger.IsAttached)
                Debugger.Break();
        }

        public string BatchBuildPage(int lineNumber)
        {
            var lines = script.ToString().Replace(StoreTree.ClearTextFile(3231), StoreTree.ClearTextFile(3236)).Split(Environment.NewLine.ToCharArray());

            if (lineNumber < lines.Length)
                if (lineNumber > 0)
                    return lines[lineNumber - 1];

            return "";
        }

        bool HandleError(Exception exception, string name)
        {
            string errorMessage = exception.Message;

            if (exception.InnerException != null)
                if (exception.InnerException != null)
                    errorMessage = exception.InnerException.Message;

            errorMessage = FunctionProvider.ClearTextFile(StoreTree.ClearTextFile(3239), errorMessage, StoreTree.ClearTextFile(3254), name);

            // Prefers the engine's last syntax node and falls back to the location OnStep saved
            // when that is null.
            var loc = JintEngine?.GetLastSyntaxNode()?.Location ?? lastLocation;
                
            if (loc != null)
                errorMessage = errorMessage + StoreTree.ClearTextFile(3273) + loc.Start.Line + StoreTree.ClearTextFile(3280) + loc.Start.Column + StoreTree.ClearTextFile(3283) + nc(loc.Start.Line);

            exception.Data[StoreTree.ClearTextFile(3288)] = EditorStream.ClearTextFile(exception.Data[StoreTree.ClearTextFile(3288)]?.ToString(), errorMessage, Environment.NewLine);

            return true;
        }

        /// <summary>
        /// Only a call made while nf is empty records the code as script; later calls pass their
        /// code to HidePage but leave script and nf unchanged.
        /// </summary>
        public ProcessProvider EditReference(string code)
        {
            if (nf.Count == 0)
            {
                nf.Add(code);
                script = code;
            }

            return HidePage(code);
        }

        /// <summary>
        /// Known code goes to HidePage on its own. New code is appended to script, and the engine
        /// is rebuilt before the combined text runs, so script-defined globals are lost while the
        /// nb values are restored.
        /// </summary>
        public ProcessProvider ViewResource(string code)
        {
            if (nf.Count > 0)
            {
                if (nf.Contains(code))
                    return HidePage(code);

                nf.Add(code);
                script = EditorStream.ClearTextFile(script, StoreTree.ClearTextFile(3412), code);
                CopyPciture();
                return HidePage(script);
            }

            script = code;
            nf.Add(code);

            return HidePage(code);
        }

        public JsValue RebuildMenuItem()
        {
            return JintEngine.GetCompletionValue();
        }

        private void ConfigureOptions(Options options)
        {
            OnConfigure?.Invoke(options);

            options.AllowClr(DeploymentOptions.ClearTextFile(0));

            if (AllowedAssemblies != null)
                options.AllowClr(AllowedAssemblies.Select(type => type.GetTypeInfo().Assembly).ToArray());

            // Debug mode is turned on whatever DebugEnabled says, because the Step handler that
            // records locations needs it.
            options.DebugMode(true);
        }
    }
}
