using System;
using System.IO;
using System.Reflection;

using Seldevel.Common;

namespace IxdaRex
{
    /// <summary>
    /// The running program's product information: its version (from the assembly), the platform
    /// and the data folder (OptionsInfo's user-data folder, which it creates).
    /// </summary>
    public class ProductInfo : StubFactory
    {
        public const string ProductName = "IxdaRex";

        public ProductInfo()
        {
            var assembly = typeof(ProductInfo).Assembly;
            AboutInfo = new Plugin(Environment.OSVersion.Platform.ToString(), assembly.GetName().Version.ToString(), File.GetLastWriteTimeUtc(assembly.Location));
        }

        public ProductOS ProductOS => ProductOS.NotSpecified;

        public Plugin AboutInfo { get; }

        public OptionsCollection PP2Platform => OptionsCollection.keywordsList;

        public string AppDataFolder => OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData, true);

        public string ReduceMethod => ProductName;

        public string UncheckGroup => ProductName;

        public string UpdateMemory => ProductName;
    }
}
