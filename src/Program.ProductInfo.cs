using System;
using System.Security.Cryptography;
using System.Text;

namespace IxdaRex
{
    /// <summary>
    /// What the licence server is told about this installation: the machine, the product type
    /// and bitness, and the program's version and platform.
    /// </summary>
    public static partial class Program
    {
        public static class ProductInfo
        {
            public static string MachineId { get; } = ComputeMachineId();

            public static string TypeId => typeof(Program).Assembly.GetName().Name;

            public static bool Is64 => Environment.Is64BitProcess;

            public static class AboutInfo
            {
                public static string AssemblyVersion => typeof(Program).Assembly.GetName().Version.ToString();

                public static PlatformID Platform => Environment.OSVersion.Platform;
            }

            private static string ComputeMachineId()
            {
                using (var md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }
    }
}
