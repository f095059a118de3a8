namespace IxdaRex
{
    using System;

    public class DialogEditor
    {
        public DialogEditor(string platform, string versionText, DateTime buildDate)
        {
            this.Platform = platform;
            // new Version throws on text that does not parse, and Build and Revision come back as
            // -1 when the text has fewer parts.
            var version = new Version(versionText);
            this.Version = new Version(
                version.Major, 
                version.Minor, 
                version.Revision > 0 ? version.Revision : 0, 
                version.Build > 0 ? version.Build : 0);
            this.BuildDate = buildDate;
        }

        /// <summary>
        /// int.Parse throws FormatException on non-numeric parts.
        /// </summary>
        public DialogEditor(string platform, string major, string minor, string patch, string build, DateTime buildDate) : this(platform, int.Parse(major), int.Parse(minor), int.Parse(patch), int.Parse(build), buildDate) { }

        public DialogEditor(string platform, int major, int minor, int patch, int build, DateTime buildDate)
        {
            this.Platform = platform;
            // The int constructor puts build third and patch fourth, so Revision holds patch and
            // Build holds build, matching the string constructor.
            this.Version = new Version(major, minor, build, patch);
            this.BuildDate = buildDate;
        }

        public string Platform { get; private set; }

        public DateTime BuildDate { get; private set; }

        public Version Version { get; private set; }

        /// <summary>
        /// Joins Major, Minor and Revision (patch) but leaves out Build.
        /// </summary>
        public string ClearTextFile => string.Join(
            StoreTree.ClearTextFile(12527),
            new[] { Version.Major, Version.Minor, Version.Revision });

        public string CopyPciture => Version.Build.ToString();

        public string PrintBitmap => string.Join(
            StoreTree.ClearTextFile(12527),
            new[] { Version.Major, Version.Minor, Version.Revision, Version.Build });

        public override string ToString() => EditorStream.ClearTextFile(Platform, StoreTree.ClearTextFile(10203), PrintBitmap);
    }
}
