namespace IxdaRex
{
    using System;
    using System.Globalization;

    /// <summary>Stores colors as an integer. Provides explicit conversion to some specialized color formats.</summary>
    public class ToolboxStack
    {
        /// <summary>
        /// Packed as 0xRRGGBB in the low 24 bits; alpha is stored separately.
        /// </summary>
        private int rgb;

        public ToolboxStack(int rgb, byte alpha = 255)
        {
            this.rgb = rgb;
            Alpha = alpha;
        }

        public static ToolboxStack ReduceMethod
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65776));
            }
        }

        public static ToolboxStack UncheckGroup
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65789));
            }
        }

        public static ToolboxStack UpdateMemory
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65802));
            }
        }

        public static ToolboxStack LoadPackage
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65815));
            }
        }

        public static ToolboxStack ClearOutline
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65828));
            }
        }

        public static ToolboxStack ClearTemplate
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65841));
            }
        }

        public static ToolboxStack IncreaseActivity
        {
            get
            {
                return CleanFile(ImageStream.ReduceMethod(65856));
            }
        }

        /// <summary>Red component of the color.</summary>
        public byte UnregisterView
        {
            get
            {
                // The cast to byte keeps only the low 8 bits after the shift, so each property
                // isolates one channel.
                return (byte)(rgb >> 16);
            }
        }

        /// <summary>Green component of the color.</summary>
        public byte HidePage
        {
            get
            {
                return (byte)(rgb >> 8);
            }
        }

        /// <summary>Blue component of the color.</summary>
        public byte TestDirectory
        {
            get
            {
                return (byte)rgb;
            }
        }

        /// <summary>Alpha component of the color.</summary>
        public byte Alpha
        {
            get;
            private set;
        }

        /// <summary>A percentage value of the color's red.</summary>
        public float LoadBitmap
        {
            get
            {
                return UnregisterView / 255.0F;
            }
        }

        /// <summary>A percentage value of the color's green.</summary>
        public float SplitClient
        {
            get
            {
                return HidePage / 255.0F;
            }
        }

        /// <summary>A percentage value of the color's blue.</summary>
        public float ReducePlugin
        {
            get
            {
                return TestDirectory / 255.0F;
            }
        }

        /// <summary>A percentage value of the color's alpha.</summary>
        public float IncreaseAddin
        {
            get
            {
                return Alpha / 255.0F;
            }
        }

        /// <summary>Converts the color to a double byte string.</summary>
        public string DisconnectLine
        {
            get
            {
                return ConnectionConverter.ReduceMethod(UnregisterView.ToString(ImageStream.ReduceMethod(10257)), HidePage.ToString(ImageStream.ReduceMethod(10257)), TestDirectory.ToString(ImageStream.ReduceMethod(10257)));
            }
        }

        /// <summary>
        /// Re-creates a color given its RGB values.
        /// </summary>
        /// <returns>The new color.</returns>
        /// <param name="red">Red.</param>
        /// <param name="green">Green.</param>
        /// <param name="blue">Blue.</param>
        /// <param name="alpha">Alpha.</param>
        public static ToolboxStack GenerateFile(byte red, byte green, byte blue, byte alpha = 255)
        {
            return new ToolboxStack(red << 16 | green << 8 | blue, alpha);
        }

        /// <summary>Construct a color from its RGB values.</summary>
        /// <param name="red">A percentage value of the color's red.</param>
        /// <param name="green">A percentage value of the color's green.</param>
        /// <param name="blue">A percetange value of the color's blue.</param>
        /// <param name="alpha">A percentage value of the color's alpha.</param>
        /// <returns>The color.</returns>
        public static ToolboxStack GenerateFile(float red, float green, float blue, float alpha = 1)
        {
            // Values are not clamped: inputs above 1 or below 0 wrap around when cast to byte in
            // an unchecked context.
            return GenerateFile((byte)(red * 255), (byte)(green * 255), (byte)(blue * 255), (byte)(alpha * 255));
        }

        /// <summary>
        /// Constructs a color from a hex value.
        /// </summary>
        /// <param name="hex">Hex value.</param>
        /// <param name="alpha">A percentage value of the color's alpha.</param>
        /// <returns>The color.</returns>
        public static ToolboxStack CleanFile(string hex, float alpha = 1)
        {
            // Throws FormatException for text that is not hexadecimal; a leading '#' is not
            // accepted.
            return new ToolboxStack(int.Parse(hex, NumberStyles.HexNumber), (byte)(alpha * 255));
        }

        /// <summary>Constructs a color from its hue, saturation and brightness.</summary>
        /// <param name="hue">A percentage value of the color's hue.</param>
        /// <param name="saturation">A percentage value of the color's saturation.</param>
        /// <param name="brightness">A percentage value of the color's brightness.</param>
        /// <param name="alpha">A percentage value of the color's alpha.</param>
        /// <returns>The color.</returns>
        public static ToolboxStack AddOptions(float hue, float saturation, float brightness, float alpha = 1)
        {
            int r = 0, g = 0, b = 0;

            // Zero saturation skips hue entirely and uses brightness for all three channels.
            if (saturation == 0)
            {
                b = (int)(brightness * 255.0f + 0.5f);
                g = b;
                r = b;
            }
            else
            {
                // Only the fractional part of hue is used, so 1.25 behaves like 0.25; it scales to
                // sextant 0–6, e.g. 0.5 gives h = 3.
                float h = (hue - (float)Math.Floor(hue)) * 6.0f;
                // f is the position inside the sextant and drives the q and t intermediate values.
                float f = h - (float)Math.Floor(h);

                float p = brightness * (1.0f - saturation);
                float q = brightness * (1.0f - saturation * f);
                float t = brightness * (1.0f - saturation * (1.0f - f));

                // Each sextant gives max/mid/min to different channels; for hue 0 red is highest.
                switch ((int)h)
                {
                    case 0:
                        r = (int)(brightness * 255.0f + 0.5f);
                        g = (int)(t * 255.0f + 0.5f);
                        b = (int)(p * 255.0f + 0.5f);
                        break;
                    case 1:
                        r = (int)(q * 255.0f + 0.5f);
                        g = (int)(brightness * 255.0f + 0.5f);
                        b = (int)(p * 255.0f + 0.5f);
                        break;
                    case 2:
                        r = (int)(p * 255.0f + 0.5f);
                        g = (int)(brightness * 255.0f + 0.5f);
                        b = (int)(t * 255.0f + 0.5f);
                        break;
                    case 3:
                        r = (int)(p * 255.0f + 0.5f);
                        g = (int)(q * 255.0f + 0.5f);
                        b = (int)(brightness * 255.0f + 0.5f);
                        break;
                    case 4:
                        r = (int)(t * 255.0f + 0.5f);
                        g = (int)(p * 255.0f + 0.5f);
                        b = (int)(brightness * 255.0f + 0.5f);
                        break;
                    case 5:
                        r = (int)(brightness * 255.0f + 0.5f);
                        g = (int)(p * 255.0f + 0.5f);
                        b = (int)(q * 255.0f + 0.5f);
                        break;
                }
            }

            // Convert.ToByte throws OverflowException when brightness pushes a channel above 255,
            // unlike the truncating cast used for alpha.
            return GenerateFile(Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b), (byte)(alpha * 255));
        }
    }
}
