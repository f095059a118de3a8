/*
 * A JSON-serializable list of columns that shares one StatDefs reference. It can be duplicated
 * column by column, and columns can be found or removed by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Seldevel.Model;

namespace IxdaRex
{
  /// <summary>
  /// With [JsonObject] opt-in, Json.NET writes this list as an object holding only the
  /// [JsonProperty] members, here StatDefs, and not the list items.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class DatabaseProvider : List<ControlDictionary>
  {
    private EditorStack statDefs;

    [JsonProperty]
    public EditorStack StatDefs
    {
      get => this.statDefs;
      set => this.statDefs = value;
    }

    public object CopyPciture()
    {
      // The copy shares the same StatDefs instance; only the columns go through the per-column
      // conversion below.
      DatabaseProvider databaseProvider = new DatabaseProvider() {StatDefs = this.StatDefs};
      databaseProvider.AddRange(this.Select(column => NodeStreamStreamSettings.ClearTextFile(column.IncreaseTextFile())));
      return databaseProvider;
    }

    public DatabaseProvider PrintBitmap() => ViewEventArgs.ClearTextFile(this.CopyPciture());

    /// <summary>
    /// Matching ignores case, and the first match in list order wins; the result is null when
    /// nothing matches.
    /// </summary>
    public ControlDictionary IncreaseTextFile(string name) => this.FirstOrDefault(column => column.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Removes only the first column with a matching name, and does nothing when no column matches.
    /// </summary>
    public void ClearBookmark(string name)
    {
      ControlDictionary controlDictionary = this.IncreaseTextFile(name);
      if (controlDictionary == null)
        return;
      this.Remove(controlDictionary);
    }
  }
}
