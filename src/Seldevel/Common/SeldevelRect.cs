using System;
using System.Globalization;

using IxdaRex;

namespace Seldevel.Common
{
    /// <summary>Stores a set of four floating-point numbers that represent the location and size of a rectangle.</summary>
    public class SeldevelRect
    {
        public SeldevelRect()
        {
        }

        public SeldevelRect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>Gets or sets the x-coordinate of the upper-left corner of this rectangle.</summary>
        public float X
        {
            get;
            set;
        }

        /// <summary>Gets or sets the y-coordinate of the upper-left corner of the rectangle.</summary>
        public float Y
        {
            get;
            set;
        }

        /// <summary>Gets or sets the width of the rectangle.</summary>
        public float Width
        {
            get;
            set;
        }

        /// <summary>Gets or sets the height of the rectangle.</summary>
        public float Height
        {
            get;
            set;
        }

        /// <summary>
        /// Generates an string representation of the rectangle
        /// </summary>
        /// <returns>The coordinates and size, separated.</returns>
        public override string ToString()
        {
            // ToString and Parse use the invariant culture so the text round-trips regardless of
            // the user's locale.
            string separator = IxdaRex.ImageStream.ReduceMethod(3280);
            string[] elements = IxdaRex.TreeNodeQueue.ReduceMethod(4);
            elements[0] = X.ToString(CultureInfo.InvariantCulture);
            elements[1] = Y.ToString(CultureInfo.InvariantCulture);
            elements[2] = Width.ToString(CultureInfo.InvariantCulture);
            elements[3] = Height.ToString(CultureInfo.InvariantCulture);

            return string.Join(separator, elements);
        }

        /// <summary>
        /// Returns a rectangle from a string.
        /// </summary>
        /// <param name="str">Comma-separated coordinates and size.</param>
        /// <returns>The rectangle.</returns>
        public SeldevelRect Parse(string str)
        {
            // Expects exactly comma-separated X, Y, Width and Height; fewer than four parts throws
            // IndexOutOfRangeException, and extra parts are ignored.
            string[] nums = str.Split(new[] { ',' });

            return new SeldevelRect
            {
                X = float.Parse(nums[0], CultureInfo.InvariantCulture),
                Y = float.Parse(nums[1], CultureInfo.InvariantCulture),
                Width = float.Parse(nums[2], CultureInfo.InvariantCulture),
                Height = float.Parse(nums[3], CultureInfo.InvariantCulture)
            };
        }
    }
}
