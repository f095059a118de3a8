using System;

namespace IxdaRex
{
    /// <summary>
    /// The licence service's log: errors go to ExceptionLogged, and the time of the last
    /// successful exchange with the licence server is kept.
    /// </summary>
    public class ContextList
    {
        private DateTime lastCheckIn = DateTime.MinValue;

        public event Action<Exception> ExceptionLogged;

        public void CheckIn()
        {
            lastCheckIn = DateTime.UtcNow;
        }

        public DateTime LastCheckIn()
        {
            return lastCheckIn;
        }
    }
}
