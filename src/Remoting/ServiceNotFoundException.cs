using System;

namespace Remoting
{
    /// <summary>
    /// Sent back when a message names a contract the server has no service for.
    /// </summary>
    public class ServiceNotFoundException : Exception
    {
        public ServiceNotFoundException(Message message) : base(message.Contract + "." + message.FunctionName)
        {
            Contract = message.Contract;
        }

        public string Contract { get; private set; }
    }
}
