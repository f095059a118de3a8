using System;

namespace Seldevel.ExceptionManagement
{
    /// <summary>
    /// The exception a support ticket's bundle is built from: it carries no fault, only the state
    /// the bundle collects.
    /// </summary>
    public class EmptySupportException : Exception
    {
        public EmptySupportException()
        {
        }
    }
}
