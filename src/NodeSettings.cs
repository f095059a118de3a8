using System;

namespace IxdaRex
{
    /// <summary>
    /// Exception that carries a title along with its message.
    /// </summary>
    public class NodeSettings : Exception
    {
        /// <summary>
        /// Title is kept apart from the message so callers can show it as a heading.
        /// </summary>
        public NodeSettings(string title, string message)
            : base(message)
        {
            Title = title;
        }

        public string Title
        {
            get;
            private set;
        }
    }
}
