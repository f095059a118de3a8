namespace IxdaRex
{
    using System;

    public class ImageProvider : Exception
    {
        /// <summary>
        /// Title is kept apart from the message so a caller can show them separately.
        /// </summary>
        public ImageProvider(string title, string message)
            : base(message)
        {
            this.Title = title;
        }

        public string Title { get; private set; }
    }
}
