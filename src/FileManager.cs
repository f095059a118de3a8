using System;

namespace IxdaRex
{
    /// <summary>
    /// Exception thrown when a file cannot be accessed.
    /// </summary>
    public class FileManager : Exception
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="message">A description message to be passed</param>
        public FileManager(string message)
            : base(message)
        {
        }
    }
}
