/*
 * Adds an extension method that forwards its script and options unchanged to the server's LoadPP2
 * and returns that call's task.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class PackageTable
    {
        public static Task<string> PacketMethod(this Seldevel.Controller.IPingServer server, byte[] script, string userData = null, int version = -1, bool clear = false, string topic = null, string firstCancel = null)
        {
            return server.LoadPP2(script, userData, version, clear, topic, firstCancel);
        }
    }
}
