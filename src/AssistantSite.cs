using Jint;
using Jint.Native;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProtoBuf;

using System;
using System.Linq;

using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>Represents a custom statistic definition</summary>
	[Remoting.HasSurrogateType(typeof(ToolboxProvider))]
	public class AssistantSite : IHostStatDef
	{
		#region Member Fields
		/// <summary>
		/// Set by the owning ActivityDictionary when the site is registered. It is not read from
		/// the settings.
		/// </summary>
		private int statDefID;
		private string name;
		private TypeCode typeCode;
		private object defaultValue;
		private int relativePosition;

		private Engine Engine;
		private JObject Settings;
		/// <summary>
		/// Names of the other stats the script reads. Each name is looked up per token, so each
		/// must exist in the token's StatDefs.
		/// </summary>
		private string[] StatsNeeded;
		#endregion

		#region Constructors
		/// <summary>Initializes a new instance of the <see cref="AssistantSite"/> class.</summary>
		/// <param name="settings">The stat definition encoded as JSON.</param>
		public AssistantSite(JObject settings)
		{
			Engine = new Jint.Engine();
			Settings = settings;
			// The required stat names are read first. A missing or malformed entry throws before
			// the engine runs any script.
			StatsNeeded = ((JToken)EmulatorQueue.ReduceMethod(Settings[ImageStream.ReduceMethod(59320)])).Values<string>().ToArray();

			// basic info
			Name = ((JToken)settings).Value<string>((object)ImageStream.ReduceMethod(7461));
			TypeCode = TemplateFactory.ReduceMethod(Type.GetTypeFromHandle(DirectoryInfo.ReduceMethod()));


			// This is the script they want to, well, script to produce the result.
			var _ = Engine.Execute(((JToken)settings).Value<string>((object)ImageStream.ReduceMethod(59343)));
		}
		#endregion

		#region Properties
		/// <summary>Gets or sets the unique identifier for this stat.</summary>
		/// <value>The stat idenifier.</value>
		public int StatDefID { get => statDefID; set => statDefID = value; }

		/// <summary>Gets or sets the name of the stat definition.</summary>
		/// <value>The name.</value>
		public string Name { get => name; set => name = value; }

		/// <summary>Gets or sets the construct type of the stat.</summary>
		public TypeCode TypeCode { get => typeCode; set => typeCode = value; }

		/// <summary>Gets or sets the default value of the stat definition.</summary>
		public object DefaultValue { get => defaultValue; set => defaultValue = value; }

		/// <summary>Gets or sets the relative position of this definition 
		/// within its containing collection, if any.</summary>
		public int RelativePosition { get => relativePosition; set => relativePosition = value; }
		#endregion

		#region Methods
		/// <summary>Runs the associated script and returns the calculated value.</summary>
		/// <param name="token">Element to send to the script.</param>
		/// <returns>Result of the script.</returns>
		/// <exception cref="Exception">Javascript returned a value that is neither a number nor a string.</exception>
		public object UpdateMemory(ControlToken token)
		{
			// One engine per definition, shared by all callers. The lock keeps one call's input
			// values and function call together, so concurrent calls cannot mix their inputs.
			lock (Engine)
			{
				foreach (string statName in StatsNeeded)
				{
					// The StatDefs indexer throws if the token lacks a needed stat.
					IHostStatDef statDef = token.StatDefs[statName];

					object value = token[statDef];
					Engine.SetValue(string.Format(ImageStream.ReduceMethod(59187), statName), value);
				}

				// Numbers come back as double (result.AsNumber()), regardless of the TypeCode
				// declared for this stat.
				JsValue result = Engine.Invoke(ImageStream.ReduceMethod(59194), new object[0]);
				if (OptionsSerializer.ReduceMethod(result, ProjectSerializer.keywordsList))
				{
					if (result.IsNumber())
						return result.AsNumber();
					else if (result.IsString())
						return result.AsString();
					else
						throw new Exception(ImageStream.ReduceMethod(59223));
				}
				// This is returned when the check on the result fails; no exception is thrown in
				// that case.
				return ToolbarAttribute.keywordsList;
			}
		}

		/// <summary>Converts the specified definition to a Stream (non-instantiated) definition.</summary>
		/// <param name="def">The definition to convert.</param>
		public static implicit operator ToolboxProvider(AssistantSite def) => new ToolboxProvider(def.Name, def.DefaultValue)
			{
				StatDefID = def.StatDefID, RelativePosition = def.RelativePosition
			};
		#endregion
	}
}
