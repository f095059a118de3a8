/*
 * Holds the routes, sample sets and comments for one view, and gives the first and last sample
 * time. PrintBitmap clears the samples and calls BatchBuildPage on the routes, leaving the
 * comments untouched.
 */
using System;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
  public class ToolbarList
  {
    private PackageInfo routes;
    private MethodLayout sampleSets = new MethodLayout();
    private PackageAttribute comments = new PackageAttribute();

    public ToolbarList()
    {
      this.Routes = new PackageInfo();
    }

    public DateTime ClearTextFile
    {
      get
      {
        // An empty sequence yields default(DateTime) here, which is then tested against
        // default(DateTime).
        DateTime dateTime = this.SampleSets.PrintReference.FirstOrDefault();
        // When the PackageLoader.ClearTextFile test holds, DateTime.MaxValue is returned in place
        // of the default value.
        if (PackageLoader.ClearTextFile(dateTime, default(DateTime)))
          dateTime = DateTime.MaxValue;
        return dateTime;
      }
    }

    /// <summary>
    /// Unlike ClearTextFile, an empty sequence returns default(DateTime), which is
    /// DateTime.MinValue.
    /// </summary>
    public DateTime CopyPciture => this.SampleSets.PrintReference.LastOrDefault();

    public PackageInfo Routes
    {
      get => this.routes;
      // The setters are private, so each object's components are created once and replaced by no
      // outside code.
      private set => this.routes = value;
    }

    public MethodLayout SampleSets
    {
      get => this.sampleSets;
      private set => this.sampleSets = value;
    }

    public PackageAttribute Comments
    {
      get => this.comments;
      private set => this.comments = value;
    }

    public void PrintBitmap()
    {
      this.SampleSets.Clear();
      this.Routes.BatchBuildPage();
    }
  }
}
