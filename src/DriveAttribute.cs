using System;
using System.Text;

namespace IxdaRex
{
    internal static class DriveAttribute
    {
        /// <summary>
        /// The lines as the text of an attachment: one a line, UTF-8.
        /// </summary>
        internal static byte[] UncheckGroup(string[] lines)
        {
            return Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, lines));
        }
    }
}
