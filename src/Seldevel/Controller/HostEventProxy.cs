using IxdaRex;
using Remoting;
using System.Linq;

namespace Seldevel.Controller
{
    [ConstructClass(ConstructType.All)]
    public class HostEventProxy : Remotable, IHostEvents
    {
        public HostEventProxy()
        {
        }

        public event ControlSite TraceHop
        {
            add
            {
                // The name passed here is the key the service-side subscription is registered
                // under; add and remove must use the same one.
                SubscribeEvent(value, ImageStream.ReduceMethod(71398));
            }
            remove
            {
                UnsubscribeEvent(value, ImageStream.ReduceMethod(71398));
            }
        }

        public event PackageStack HostNameChanged
        {
            add
            {
                SubscribeEvent(value, ImageStream.ReduceMethod(69885));
            }
            remove
            {
                UnsubscribeEvent(value, ImageStream.ReduceMethod(69885));
            }
        }
        public int HostID { get; set; }

        /// <summary>
        /// Only ContractID and HostID are carried over, which is enough to address the same remote
        /// service.
        /// </summary>
        public static implicit operator HostEventProxy(RegistryEditor hostEvents)
        {
            return new HostEventProxy
            {
                ContractID = hostEvents.ContractID,
                HostID = hostEvents.HostID
            };
        }

        /// <summary>
        /// Converting a proxy back always yields null.
        /// </summary>
        public static implicit operator RegistryEditor(HostEventProxy license)
        {
            return null;
        }
    }
}
