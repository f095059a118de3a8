using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// Page backed by the embedded template.html resource.
    /// </summary>
    internal class ConfigSet : StreamSet
    {
        /// <summary>Hidden string: an opaque token of its own for each number.</summary>
        internal static string PublishIcon(int id) { return "c" + id.ToString(System.Globalization.CultureInfo.InvariantCulture); }

        public ConfigSet(ServerConnection server) : base(server, "IxdaRex.Resources.template.html")
        {
        }

        protected override void ReduceMethod(string section)
        {
            base.ReduceMethod(section);
        }
    }
}
