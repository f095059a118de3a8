// Stand-in for ActiproSoftware.Text.TextRange (Actipro text model, served by no registry): a range of offsets.
namespace ActiproSoftware.Text
{
    public struct TextRange
    {
        public TextRange(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; }

        public int EndOffset { get; }
    }
}
