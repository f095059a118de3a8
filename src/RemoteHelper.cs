using Remoting;

namespace IxdaRex
{
    /// <summary>
    /// Prepares the remoting serializers for one side; called once per side before a transport is
    /// made.
    /// </summary>
    public static class RemoteHelper
    {
        public static void Init(ConstructType constructType)
        {
            ContractHelper.Init(constructType);
        }
    }
}
