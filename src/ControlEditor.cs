using System;

namespace IxdaRex
{
    /// <summary>
    /// A session file cannot be written from the session's data.
    /// </summary>
    public class ControlEditor : Exception
    {
        public ControlEditor(string message) : base(message)
        {
        }
    }
}
