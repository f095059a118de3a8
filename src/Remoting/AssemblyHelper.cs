using System.Linq;
using System.Reflection;

namespace Remoting
{
    /// <summary>
    /// The assemblies ContractHelper scans for contracts. Slot 0 is the entry assembly's place,
    /// which ContractHelper fills itself; the remoting library's own assembly follows when it is
    /// another one.
    /// </summary>
    public static class AssemblyHelper
    {
        public static Assembly[] GetAssembies()
        {
            return new[] { Assembly.GetEntryAssembly(), typeof(AssemblyHelper).Assembly }.Distinct().ToArray();
        }
    }
}
