/*
 * A stat definition whose value is computed by a JavaScript snippet from a JSON definition, run in
 * a Jint engine. The constructor reads the name and required stat names from the JSON and executes
 * the script once, so its functions persist in the engine. PrintBitmap binds each required stat as
 * a script variable, calls a script function and returns a number, a string or a fallback value.
 * It can be converted to a TemplateOptions, which carries only the plain properties.
 */
using System;
using System.Linq;
using Jint;
using Jint.Native;
using Newtonsoft.Json.Linq;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
  [HasSurrogateType(typeof (TemplateOptions))]
  public class SelectionAttribute : IHostStatDef
  {
    private int statDefId;
    private string name;
    private TypeCode typeCode;
    private object defaultValue;
    private int relativePosition;
    private readonly Engine engine;
    private readonly JObject settings;
    private readonly string[] statsNeeded;

    /// <summary>
    /// The field order matters: settings must be assigned before statsNeeded reads it, and engine
    /// must exist before Execute runs.
    /// </summary>
    public SelectionAttribute(JObject definition)
    {
      this.engine = new Engine();
      this.settings = definition;
      // The order of these names is the order in which the variables are bound in PrintBitmap.
      this.statsNeeded = ((JToken) NetworkSet.ClearTextFile(this.Settings[StoreTree.ClearTextFile(59320)])).Values<string>().ToArray();
      this.Name = definition.Value<string>(StoreTree.ClearTextFile(7461));
      this.TypeCode = ContextLoader.ClearTextFile(Type.GetTypeFromHandle(LineToken.ClearTextFile()));
      // A script error here makes the constructor throw; DefaultValue stays null and StatDefID
      // stays 0 until set.
      this.Engine.Execute(definition.Value<string>(StoreTree.ClearTextFile(59343)));
    }

    public int StatDefID
    {
      get => this.statDefId;
      set => this.statDefId = value;
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public TypeCode TypeCode
    {
      get => this.typeCode;
      set => this.typeCode = value;
    }

    public object DefaultValue
    {
      get => this.defaultValue;
      set => this.defaultValue = value;
    }

    public int RelativePosition
    {
      get => this.relativePosition;
      set => this.relativePosition = value;
    }

    private Engine Engine => this.engine;

    private JObject Settings => this.settings;

    private string[] StatsNeeded => this.statsNeeded;

    public object PrintBitmap(ClientStack stats)
    {
      // Engine state is shared, so the lock serializes evaluations and stops one call from
      // overwriting another's bound variables.
      lock (this.Engine)
      {
        foreach (string statName in this.StatsNeeded)
        {
          IHostStatDef statDef = stats.StatDefs[statName];
          object obj = stats[statDef];
          // Bound variables persist in the engine between calls, and each call overwrites them
          // before invoking.
          this.Engine.SetValue(string.Format(StoreTree.ClearTextFile(59187), statName), obj);
        }
        JsValue jsValue = this.Engine.Invoke(StoreTree.ClearTextFile(59194), new XmlFileCollection());
        if (PluginScope.ClearTextFile(jsValue, BookmarkInvoker.currentWrapper))
        {
          // Numbers come back as double, from AsNumber, whatever the stat's TypeCode is.
          if (jsValue.IsNumber())
            return jsValue.AsNumber();
          if (jsValue.IsString())
            return jsValue.AsString();
          throw new Exception(StoreTree.ClearTextFile(59223));
        }
        return RegistryType.currentWrapper;
      }
    }

    /// <summary>
    /// The engine, script and settings are not carried over, so the result cannot compute values.
    /// </summary>
    public static implicit operator TemplateOptions(SelectionAttribute def)
    {
      return new TemplateOptions(def.Name, def.DefaultValue)
      {
        StatDefID = def.StatDefID,
        RelativePosition = def.RelativePosition
      };
    }
  }
}
