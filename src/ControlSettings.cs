/*
 * Runs a template's generated script on a Jint-based engine. TestDirectory parses the template
 * into the current ComponentDesigner, sorts its source map, exposes host functions and caller
 * values as script globals, executes the script and returns the collected output. Script calls to
 * packageItems and itemPackageItems render a nested template in a fresh designer. They append its
 * output to the enclosing designer and then restore that designer, so output calls reach whichever
 * designer is current.
 */
using Jint;
using Jint.Native;
using Jint.Runtime;
using Jint.Runtime.Debugger;
using Jint.Runtime.Descriptors;
using Jint.Runtime.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    public class ControlSettings
	{
		public class ComponentService : IObjectConverter
		{
			private ControlSettings owner;
			public ComponentService(ControlSettings owner)
			{
				this.owner = owner;
			}
			/// <summary>
			/// Values for which PluginManagerDeviceStream.ReduceMethod returns non-null are wrapped
			/// as host objects; anything else is declined with Undefined as the result.
			/// </summary>
			public bool TryConvert(object value, out JsValue result)
			{
				if (PluginManagerDeviceStream.ReduceMethod(value) != null)
				{
					result = ConnectionDictionaryDeviceStream.ReduceMethod(new ObjectWrapper(owner.keywordsList.JintEngine, value));
					return true;
				}
				result = Undefined.Instance;
				return false;
			}
		}
		public ProcessProvider keywordsList;
		private ComponentDesigner designer;
		public Options adp;
		private Dictionary<string, object> variables;
		private ComponentFactory factory;
		private DebugInformation debugInformation;
		public ComponentDesigner ReduceMethod
		{
			get
			{
				return this.designer;
			}
		}
		public void UncheckGroup(int index)
		{
			this.designer.UncheckGroup(index);
		}
		public void UpdateMemory(string text)
		{
			this.designer.UpdateMemory(text);
		}
		public void LoadPackage(string fileName)
		{
			// The outer designer is restored in finally, so output keeps going to it even when the
			// nested render throws.
			ComponentDesigner design = this.designer;
			try
			{
				this.designer = new ComponentDesigner();
				string resourceString = this.factory.GetResourceString(fileName);
				EmulatorContext.ReduceMethod(fileName, resourceString, this.designer, this.factory);
				string result = this.Execute(this.designer);
				// The nested output is appended through the outer designer, which also raises its
				// ReduceMethod event.
				design.UpdateMemory(result);
			}
			finally
			{
				this.designer = design;
			}
		}
		public void ClearOutline(string source)
		{
			ComponentDesigner design = this.designer;
			try
			{
				this.designer = new ComponentDesigner();
				EmulatorContext myTemplateEngine = new EmulatorContext(this.factory, "");
				myTemplateEngine.ClearTemplate(source, this.designer);
				// Inline source has no file name, so the factory event is raised with an empty
				// one.
				this.factory.ReduceMethod("", this.designer.adm, this.designer.IncreaseActivity());
				string result = this.Execute(this.designer);
				design.UpdateMemory(result);
			}
			finally
			{
				this.designer = design;
			}
		}
		private string Execute(ComponentDesigner design)
		{
			string script = design.IncreaseActivity();
			this.keywordsList.EngineName = "publish";
			// Hands the engine a lookup from 1-based script line to line text for this designer.
			this.keywordsList.nc = new Func<int, string>(design.ClearOutline);
			this.keywordsList.HidePage(script);
			return design.ClearTemplate();
		}
		private StepMode OnStep(object sender, DebugInformation information)
		{
			return StepMode.None;
		}
		private StepMode OnBreak(object sender, DebugInformation information)
		{
			this.debugInformation = information;
			return StepMode.Into;
		}
		private object[] ToObjectArray(object items)
		{
			// A value that is not an IEnumerable<object> becomes null here, and the List
			// constructor then throws ArgumentNullException.
			return this.ToObjectArray(items as IEnumerable<object>);
		}
		private object[] ToObjectArray(IEnumerable<object> items)
		{
			return new List<object>(items).ToArray();
		}
		public ControlSettings(bool debug = false)
		{
			this.designer = new ComponentDesigner();
			// The options callback keeps the Jint Options, installs the converter above and
			// applies the debug flag.
			this.keywordsList = new ProcessProvider(delegate(Options options)
			{
				this.adp = options;
				options.AddObjectConverter(new ControlSettings.ComponentService(this));
				options.DebugMode(debug);
				options.AllowDebuggerStatement(debug);
			}, new Type[]
			{
				Type.GetTypeFromHandle(StubResolver.ReduceMethod()),
				Type.GetTypeFromHandle(NetworkContext.ReduceMethod()),
				Type.GetTypeFromHandle(GroupDictionary.ReduceMethod())
			}, debug);
		}
		public string TestDirectory(string fileName, string source, Dictionary<string, object> values, ComponentFactory resourceFactory)
		{
			this.factory = resourceFactory;
			this.variables = values;
			// Parsing comes first so the designer holds the script and source map before the
			// globals are set and the script runs.
			EmulatorContext.ReduceMethod(fileName, source, this.designer, resourceFactory);
			this.ReduceMethod.adm.Sort(new ComponentDesigner.RegistryToken());
			this.keywordsList.ReduceMethod("now", DateTime.UtcNow);
			this.keywordsList.ReduceMethod("packageItems", new Action<string>(this.LoadPackage));
			this.keywordsList.ReduceMethod("itemPackageItems", new Action<string>(this.ClearOutline));
			this.keywordsList.ReduceMethod("systemOutput", new Action<string>(this.UpdateMemory));
			this.keywordsList.ReduceMethod("iterateGroups", new Action<int>(this.UncheckGroup));
			// Starts "output" as an empty string; the script may reassign it, and it is read back
			// as VALUE afterwards.
			this.keywordsList.ReduceMethod("output", string.Empty);
			this.keywordsList.ReduceMethod("handleEvent", new Func<object, object[]>(this.ToObjectArray));
			this.keywordsList.ReduceMethod("log", new Action<object>(Console.WriteLine));
			if (values != null)
			{
				// Caller values are registered after the built-in globals.
				foreach (KeyValuePair<string, object> current in values)
				{
					this.keywordsList.ReduceMethod(current.Key, current.Value);
				}
			}
			this.Execute(this.designer);
			// Writes the script's final "output" back into the caller's dictionary as "VALUE";
			// skipped when no dictionary was given.
			if (this.variables != null)
			{
				this.variables["VALUE"] = this.keywordsList.JintEngine.GetValue("output");
			}
			return this.designer.ClearTemplate();
		}
	}
}
