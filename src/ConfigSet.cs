using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// Page backed by the embedded template.html resource.
    /// </summary>
    internal class ConfigSet : StreamSet
    {
        public ConfigSet(ServerConnection server) : base(server, "IxdaRex.Resources.template.html")
        {
        }

        protected override void ReduceMethod(string section)
        {
            base.ReduceMethod(section);
        }
    }
}
