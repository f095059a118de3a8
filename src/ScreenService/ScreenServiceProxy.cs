using Remoting;

namespace ScreenService
{
    /// <summary>
    /// Client-side proxy for the server's screen service: each member forwards its own name and
    /// arguments to the service registered as PageState.serverServiceName.
    /// </summary>
    public class ScreenServiceProxy : Remotable, IScreenService
    {
        public ScreenServiceProxy(string serviceName, IClientTransport transport)
            : base(serviceName, transport)
        {
        }

        public IScreenResponse GetPage(IScreenRequest request)
        {
            return IncreaseActivity<IScreenResponse>(GetMemberName(nameof(GetPage)), request);
        }

        public IScreenResponse DoAction(IScreenRequest request)
        {
            return IncreaseActivity<IScreenResponse>(GetMemberName(nameof(DoAction)), request);
        }

        public byte[] GetBinaryResource(string resourceName)
        {
            return IncreaseActivity<byte[]>(GetMemberName(nameof(GetBinaryResource)), resourceName);
        }

        public string GetStringResource(string resourceName)
        {
            return IncreaseActivity<string>(GetMemberName(nameof(GetStringResource)), resourceName);
        }
    }
}
