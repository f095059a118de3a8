using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Overrides: a JSON object of settings read once from "overrides.json" beside the program.
    /// BackdoorEnabled tells whether the file was there; without it every value reads as null.
    /// Among its keys are the addresses of the licence server ("desComNickname") and of the
    /// licensing services the hub code asks ("LicenseKeyValidateUrl", "LicenseKeyDataUrl").
    /// </summary>
    public static class FileService
    {
        public const string FileName = "overrides.json";

        public static bool BackdoorEnabled { get; set; }

        public static JObject ReduceMethod { get; set; }

        static FileService()
        {
            ReduceMethod = new JObject();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            if (File.Exists(path))
            {
                ReduceMethod = JObject.Parse(File.ReadAllText(path));
                BackdoorEnabled = true;
            }
        }
    }
}
