/*
 * Exception type carrying an optional message and inner exception, with no extra state.
 */
using System;

namespace MetaUI
{
    public class MissingSettingException : Exception
    {
        public MissingSettingException() { }

        public MissingSettingException(string message) : base(message) { }

        public MissingSettingException(string message, Exception inner) : base(message, inner) { }
    }
}
