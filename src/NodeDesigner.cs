/*
 * Builds the list of columns for a grid type and license mode, and keeps a static registry of
 * extra columns. Columns are added in a fixed order, with QueueStream optional. ContextInvoker and
 * the registered extras are added only in Professional mode, and MethodLoader always comes last.
 * The list is then filtered to the columns whose GridType contains every bit of the requested
 * gridType.
 */
using System.Collections.Generic;
using System.Linq;
using Seldevel.Licensing;
using Seldevel.Model;

namespace IxdaRex
{
  public static class NodeDesigner
  {
    /// <summary>
    /// The registry is shared by every call; CopyPciture appends to it, and nothing shown removes
    /// entries.
    /// </summary>
    public static readonly List<AspectInfo> currentWrapper = new List<AspectInfo>();

    /// <summary>
    /// Each call creates new column instances except the registered extras, which are the same
    /// objects each time.
    /// </summary>
    public static DatabaseProvider ClearTextFile(DialogTable gridType, LicenseStatusMode licenseMode, bool includeQueueStream = false, EditorStack statDefs = null)
    {
      List<ControlDictionary> list = new List<ControlDictionary>()
        {
          new StoreScope(gridType), 
          new OptionsTable(), 
          new NetworkSite(), 
          new ConnectionScope(), 
          new ActionSettings()
        };
      if (includeQueueStream)
        list.Add(new QueueStream());
      list.Add(new ServerDesigner());
      list.Add(new ToolboxToken());
      list.Add(new Activator());
      list.Add(new ToolbarProvider());
      list.Add(new StubSite());
      if (licenseMode == LicenseStatusMode.Professional)
        list.Add(new ContextInvoker());
      list.Add(new PartitionScope());
      DatabaseProvider databaseProvider = new DatabaseProvider();
      // Registered extras sit after PartitionScope and before MethodLoader, in registration order.
      if (NodeDesigner.currentWrapper != null && licenseMode == LicenseStatusMode.Professional)
        list.AddRange(NodeDesigner.currentWrapper);
      list.Add(new MethodLoader());
      // HasFlag requires every bit of gridType, so a gridType with value zero keeps every column.
      databaseProvider.AddRange(list.Where(column => column.GridType.HasFlag(gridType)));
      if (statDefs != null)
        databaseProvider.StatDefs = statDefs;
      return databaseProvider;
    }

    /// <summary>
    /// Duplicates are allowed, so registering a column twice adds it twice to Professional lists.
    /// </summary>
    public static void CopyPciture(AspectInfo column) => NodeDesigner.currentWrapper.Add(column);
  }
}
