/*
 * Wraps a remote object reached through a client transport, and routes subscribe and unsubscribe
 * calls on StrandedServerException through the base class under one shared event key.
 */
using Remoting;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    [ConstructClass(ConstructType.All)]
    public class NetworkStack : Remotable, IBoundaryExceptionService
    {
        public NetworkStack(string objectName, IClientTransport transport) : base(objectName, transport)
        { }

        public event QueueToken StrandedServerException
        {
            add { SubscribeEvent(value, MemoryTree.SplitSymbol(55282)); }
            remove { UnsubscribeEvent(value, MemoryTree.SplitSymbol(55282)); }
        }
    }
}
