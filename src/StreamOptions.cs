using System;

namespace IxdaRex
{
    /// <summary>
    /// Marks a legacy setting that is migrated with a change in meaning; the text says what changes.
    /// </summary>
    class StreamOptions : Attribute
    {
        public StreamOptions()
        {
        }

        public StreamOptions(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
