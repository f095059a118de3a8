using System;

namespace Seldevel.Persistence
{
    public class SessionAlreadyInUseException : Exception
    {
        public SessionAlreadyInUseException(string message) : base(message)
        {
        }
    }
}
