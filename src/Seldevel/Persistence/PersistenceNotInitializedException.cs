using System;

namespace Seldevel.Persistence
{
    public class PersistenceNotInitializedException : Exception
    {
        public PersistenceNotInitializedException(string message) : base(message)
        {
        }
    }
}
