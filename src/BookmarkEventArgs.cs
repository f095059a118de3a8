namespace IxdaRex
{
    using System;

    /// <summary>
    /// A file size as the support report lists it: the byte count in the largest unit that keeps
    /// it at one or more, with the given number of decimals, the separator, then the unit.
    /// </summary>
    public static class BookmarkEventArgs
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public static string ReduceMethod(long bytes, int decimals, string separator)
        {
            double size = bytes;
            int unit = 0;
            while (Math.Abs(size) >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return Math.Round(size, decimals).ToString("F" + decimals) + separator + Units[unit];
        }
    }
}
