using Remoting;
using System;

using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Clients receive a HostEventProxy in place of this service, so subscriptions go over the
    /// remoting channel.
    /// </summary>
    [HasSurrogateType(typeof(HostEventProxy))]
    public class RegistryEditor : RemotableService, IHostEvents
    {
        public RegistryEditor(Int32 hostId, IServerTransport transport) : base(transport, ImageStream.ReduceMethod(71375), false)
        {
            HostID = hostId;
        }
        
        public event ControlSite TraceHop;

        public event PackageStack HostNameChanged;
        public int HostID { get; set; }

        public void ReduceSelection(ITraceEventArgs args)
        {
            // Copying is not done here; with no subscriber the notification is dropped silently.
            if (TraceHop != null)
            {
                TraceHop(args);
            }
        }

        public void ListFile(IHostNameResolutionArgs args)
        {
            if (HostNameChanged != null)
            {
                HostNameChanged(args);
            }
        }
    }
}
