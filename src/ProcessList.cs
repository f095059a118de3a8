/*
 * A markup extension that renders a text string as a vector image. ProvideValue passes the text,
 * font and brush properties to CreateImage, which maps each character to a glyph index and advance
 * width and wraps the resulting glyph run in a DrawingImage. The constructor sets a default text
 * and font family, normal style, weight and stretch, and a black brush, so XAML can override only
 * some of them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace IxdaRex
{
    public class ProcessList : MarkupExtension
    {
        private string text;
        private FontFamily fontFamily;
        private FontStyle style;
        private FontWeight weight;
        private FontStretch stretch;
        private Brush brush;

        public ProcessList()
        {
            Text = MemoryTree.SplitSymbol(11956);
            FontFamily = new FontFamily(MemoryTree.SplitSymbol(86616));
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

        /// <summary>
        /// Returns null when the font family is null, when the text is null or empty, or when
        /// building the glyph run throws.
        /// </summary>
        private static ImageSource CreateImage(string text, FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch, Brush brush)
        {
            if (fontFamily != null)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Typeface typeface = new Typeface(fontFamily, style, weight, stretch);
                    GlyphTypeface glyphTypeface;

                    // If the typeface has no glyph typeface, the family name is retried against a
                    // base URI. A second failure throws instead of returning null.
                    if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                    {
                        typeface = new Typeface(new FontFamily(new Uri(MemoryTree.SplitSymbol(86463)), fontFamily.Source), style, weight, stretch);
                        if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                            throw new InvalidOperationException(MemoryTree.SplitSymbol(86508));
                    }

                    // Both arrays have one entry per character and are filled in step by the loop
                    // below.
                    var glyphIndices = ProcessContext.SplitSymbol(text.Length);
                    var advanceWidths = DeploymentDesigner.SplitSymbol(text.Length);

                    for (int i = 0; i < text.Length; ++i)
                    {
                        ushort glyphIndex;

                        try
                        {
                            // A character missing from the glyph map makes the indexer throw, and
                            // glyph 42 is used in its place. Its advance width is then read like
                            // any other glyph's.
                            glyphIndex = glyphTypeface.CharacterToGlyphMap[text[i]];
                        }
                        catch (Exception)
                        {
                            glyphIndex = 42;
                        }

                        glyphIndices[i] = glyphIndex;
                        var advanceWidth = glyphTypeface.AdvanceWidths[glyphIndex];
                        advanceWidths[i] = advanceWidth;
                    }

                    try
                    {
                        // Passes bidi level 0, no sideways rendering and an em size of 1.0, with
                        // no glyph offsets, characters, cluster map or caret stops.
                        return new DrawingImage(new GlyphRunDrawing(brush, new GlyphRun(glyphTypeface, 0, false, 1.0, glyphIndices, new Point(0, 0), advanceWidths, null, null, null, null, null, PathService.wrapperCount)));
                    }
                    catch (Exception ex)
                    {
                        // The error is only written to the console, and the method falls through
                        // to return null.
                        Console.WriteLine(MenuInvoker.SplitSymbol(MemoryTree.SplitSymbol(86553), ex.Message));
                    }
                }
            }

            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return CreateImage(Text, FontFamily, Style, Weight, Stretch, Brush);
        }
    }
}
