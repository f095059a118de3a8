/*
 * Holds a platform name, build date and System.Version, where Revision carries the patch number
 * and Build the build number. ReduceMethod formats major.minor.patch, UncheckGroup gives the build
 * alone, and UpdateMemory joins all four parts.
 */
using System;

namespace IxdaRex
{
    /// <summary>Stores information about an application version.</summary>
    public class Plugin
    {
        public Plugin(string platform, string version, DateTime buildDate)
        {
            Platform = platform;
            Version tempVers = new Version(version);
            Version = new Version(tempVers.Major, tempVers.Minor, tempVers.Revision > 0 ? tempVers.Revision : 0, tempVers.Build > 0 ? tempVers.Build : 0);
            BuildDate = buildDate;
        }

        public Plugin(string platform, string major, string minor, string patch, string build, DateTime buildDate)
            : this(platform, int.Parse(major), int.Parse(minor), int.Parse(patch), int.Parse(build), buildDate)
        {
        }

        public Plugin(string platform, int major, int minor, int patch, int build, DateTime buildDate)
        {
            Platform = platform;
            // Version takes (major, minor, build, revision), so build lands in Build and patch in
            // Revision, matching the string constructor.
            Version = new Version(major, minor, build, patch);
            BuildDate = buildDate;
        }

        public string Platform
        {
            get;
            private set;
        }

        public DateTime BuildDate
        {
            get;
            private set;
        }

        public Version Version
        {
            get;
            private set;
        }

        public string ReduceMethod
        {
            get
            {
                return string.Join(ImageStream.ReduceMethod(12527), new[] { Version.Major, Version.Minor, Version.Revision });
            }
        }

        public string UncheckGroup
        {
            get
            {
                return Version.Build.ToString();
            }
        }

        public string UpdateMemory
        {
            get
            {
                return string.Join(ImageStream.ReduceMethod(12527), new[] { Version.Major, Version.Minor, Version.Revision, Version.Build });
            }
        }

        public override string ToString()
        {
            return ConnectionConverter.ReduceMethod(Platform, ImageStream.ReduceMethod(10203), UpdateMemory);
        }
    }
}
