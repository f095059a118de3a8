using System.Net;

namespace IxdaRex
{
    /// <summary>
    /// The program's host name resolver.
    /// </summary>
    public static class Addin
    {
        private static EmulatorStack resolver = new ConnectionDictionary();

        public static EmulatorStack Resolver
        {
            get { return resolver; }
            set { resolver = value; }
        }

        /// <summary>
        /// The host name of the address, or null when it has none.
        /// </summary>
        public static string LoadPackage(IPAddress address) => resolver.ReduceMethod(address);
    }
}
