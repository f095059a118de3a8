using System;

namespace Remoting
{
    /// <summary>
    /// An exception as it travels back to the caller: the name of its type and its message.
    /// </summary>
    public class RemoteError
    {
        public RemoteError()
        {
        }

        public RemoteError(Exception exception)
        {
            ExceptionType = exception.GetType().FullName;
            Message = exception.Message;
        }

        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public override string ToString()
        {
            return ExceptionType + ": " + Message;
        }
    }
}
