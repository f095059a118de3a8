/*
 * An exception type with the three usual constructors, each passing its message and inner
 * exception on to Exception.
 */
using System;

namespace Seldevel.WebInterface.Models
{
    class TargetNotFoundException : Exception
    {
        public TargetNotFoundException()
        {
        }

        public TargetNotFoundException(string message)
            : base(message)
        {
        }

        public TargetNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
