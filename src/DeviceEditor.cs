using Remoting;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    /// <summary>
    /// The service's stand-in for the UI: exception bundles the engine cannot show itself are
    /// raised to the connected UIs, which receive them through their NetworkStack proxy.
    /// </summary>
    public class DeviceEditor : RemotableService, IBoundaryExceptionService
    {
        public const string ServiceName = nameof(IBoundaryExceptionService);

        public DeviceEditor(IServerTransport transport) : base(transport, ServiceName, true)
        {
        }

        public event QueueToken StrandedServerException;

        public void ProcessPlugin(ExceptionBundle bundle)
        {
            StrandedServerException?.Invoke(bundle);
        }
    }
}
