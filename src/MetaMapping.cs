/*
 * Renders a text string as a vector image for WPF markup, and stores an integer in an HTML element
 * attribute. DeviceConverter is a markup extension: XAML sets its text, font and brush properties,
 * then ProvideValue passes them to CreateImage. CreateImage resolves a glyph typeface, maps each
 * character to a glyph index and advance width, and wraps the resulting GlyphRun in a
 * DrawingImage. ConditionDictionary has two extension methods: one writes an int into an element
 * attribute and the other parses it back.
 */
using AngleSharp.Html.Dom;

using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace IxdaRex
{
    public static class ConditionDictionary
    {
        /// <summary>
        /// The value is written with ToString and read back by UncheckGroup through int.Parse on
        /// the same attribute name, so the pair round-trips; int.Parse throws if the stored text is
        /// not a valid integer.
        /// </summary>
        public static void ReduceMethod(this IHtmlElement element, int value) => element.SetAttribute(ImageStream.ReduceMethod(86121), value.ToString());

        public static int UncheckGroup(this IHtmlElement element) => int.Parse(element.GetAttribute(ImageStream.ReduceMethod(86121)));
    }

    public class DeviceConverter : MarkupExtension
    {
        string text;
        FontFamily fontFamily;
        FontStyle style;
        FontWeight weight;
        FontStretch stretch;
        Brush brush;
        public DeviceConverter()
        {
            // Defaults let the extension produce an image even when markup sets no properties; any
            // property assigned in XAML replaces these before ProvideValue runs.
            Text = ImageStream.ReduceMethod(11956);
            FontFamily = new FontFamily(ImageStream.ReduceMethod(86616));
            Style = FontStyles.Normal;
            Weight = FontWeights.Normal;
            Stretch = FontStretches.Normal;
            Brush = new SolidColorBrush(Colors.Black);
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public FontFamily FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        public FontStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        public FontWeight Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public FontStretch Stretch
        {
            get { return stretch; }
            set { stretch = value; }
        }

        public Brush Brush
        {
            get { return brush; }
            set { brush = value; }
        }

        static ImageSource CreateImage(string text, FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch, Brush brush)
        {
            // With no font family or an empty text there is nothing to draw, and the method falls
            // through to return null.
            if (fontFamily != null && !string.IsNullOrEmpty(text))
            {
                var typeface = new System.Windows.Media.Typeface(fontFamily, style, weight, stretch);
                if (!typeface.TryGetGlyphTypeface(out GlyphTypeface glyphTypeface))
                {
                    // If the requested face has no glyph typeface, the same family name is
                    // resolved again relative to a base URI. Only if that also fails is an
                    // exception thrown.
                    var fallbackTypeface = new System.Windows.Media.Typeface(new FontFamily(new Uri(ImageStream.ReduceMethod(86463)),
                                                                    fontFamily.Source), style, weight, stretch);

                    if (!fallbackTypeface.TryGetGlyphTypeface(out glyphTypeface))
                    {
                        throw new InvalidOperationException(ImageStream.ReduceMethod(86508));
                    }
                }

                // Both arrays are filled by index up to text.Length, one glyph and one width per
                // character.
                ushort[] glyphIndexes = TreeNodeProvider.ReduceMethod(text.Length);
                double[] advanceWidths = NodeDictionary.ReduceMethod(text.Length);

                for (int i = 0; i < text.Length; i++)
                {
                    ushort glyphIndex;
                    // The CharacterToGlyphMap indexer throws when the font lacks the character, so
                    // a fixed glyph index is substituted rather than aborting the image.
                    try { glyphIndex = glyphTypeface.CharacterToGlyphMap[text[i]]; }
                    catch (Exception) { glyphIndex = 42; }
                    glyphIndexes[i] = glyphIndex;
                    // Advance widths in GlyphTypeface are expressed in em units, which matches the
                    // em size of 1 given to the GlyphRun below.
                    double width = glyphTypeface.AdvanceWidths[glyphIndex] * 1.0;
                    advanceWidths[i] = width;
                }

                try
                {
                    // The run has bidi level 0, is not sideways and uses em size 1, with its
                    // baseline at the origin. AddinScope.Value is passed as the run's language;
                    // DrawingImage scales the result when displayed.
                    var glyphRun = new GlyphRun(glyphTypeface, 0, false, 1,
                        glyphIndexes,
                        new Point(0, 0),
                        advanceWidths,
                        null, null, null, null, null,
                        AddinScope.Value);

                    return new DrawingImage(new GlyphRunDrawing(brush, glyphRun));
                }
                catch (Exception ex)
                {
                    // A failure while building the run is only written to the console, and the
                    // method then returns null.
                    Console.WriteLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(86553), ex.Message));
                }
            }

            return null;
        }
        /// <summary>
        /// A new image is built on every call from the current property values.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => CreateImage(Text, FontFamily, Style, Weight, Stretch, Brush);
    }
}
