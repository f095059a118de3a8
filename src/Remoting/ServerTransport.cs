using IxdaRex;
using System.Windows.Forms;

namespace Remoting
{
    public class ServerTransport
    {
        public APIInfo APIInfo;
        public ServerTransport()
        {
        }

        protected HandshakeResponse CreateHandshakeResponse(HandshakeRequest request)
        {
            HandshakeResponse response = new HandshakeResponse();
            response.NegotiatedAPI = 0;
            // Only remoting version 1 is understood; any other value leaves NegotiatedAPI at 0 and
            // yields the error.
            if (request.RemotingVersion == 1)
            {
                int clientVersion = request.APIVersion;
                int clientLowestVersion = request.LowestAPIVersion;
                if (clientVersion == this.APIInfo.APIVersion)
                {
                    response.NegotiatedAPI = this.APIInfo.APIVersion;
                }
                else if (clientVersion > this.APIInfo.APIVersion)
                {
                    if (this.APIInfo.APIVersion >= clientLowestVersion)
                    {
                        response.NegotiatedAPI = this.APIInfo.APIVersion;
                    }
                }
                else if (clientVersion < this.APIInfo.APIVersion && clientVersion >= this.APIInfo.LowestAPIVersion)
                {
                    response.NegotiatedAPI = clientVersion;
                }
            }
            // Zero marks no agreed version, so an interface version of 0 can never be negotiated.
            if (response.NegotiatedAPI == 0)
                response.Error = ImageStream.ReduceMethod(5985);
            return response;
        }
    }
}
