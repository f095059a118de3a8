/*
 * Returns an int array's length as nuint, so a four-element array yields 4; null throws.
 */
using Seldevel.Common;
using Seldevel.Controller;
using System.Drawing;
using System.Drawing.Imaging;

namespace IxdaRex
{
    internal sealed class Bitmap
    {
        internal static nuint ReduceMethod(int[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
