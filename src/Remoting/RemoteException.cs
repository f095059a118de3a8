/*
 * Exception type that carries only a message, passed to the base constructor.
 */
namespace Remoting
{
    using System;

    public class RemoteException : Exception
    {
        public RemoteException(string message) : base(message)
        {
        }
    }
}
