// Stand-in for ActiproSoftware.Text.TextSnapshotOffset and TextSnapshotRange (Actipro text model, served by no
// registry): an offset, or a range of offsets, in one snapshot.
namespace ActiproSoftware.Text
{
    public struct TextSnapshotOffset
    {
        public static readonly TextSnapshotOffset Deleted = new TextSnapshotOffset(null, -1);

        public TextSnapshotOffset(ITextSnapshot snapshot, int offset)
        {
            Snapshot = snapshot;
            Offset = offset;
        }

        public ITextSnapshot Snapshot { get; }

        public int Offset { get; }

        public bool IsDeleted
        {
            get { return Snapshot == null; }
        }
    }

    public struct TextSnapshotRange
    {
        public TextSnapshotRange(TextSnapshotOffset offset) : this(offset.Snapshot, offset.Offset, offset.Offset)
        {
        }

        public TextSnapshotRange(ITextSnapshot snapshot, int offset) : this(snapshot, offset, offset)
        {
        }

        public TextSnapshotRange(ITextSnapshot snapshot, int startOffset, int endOffset)
        {
            Snapshot = snapshot;
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public ITextSnapshot Snapshot { get; }

        public int StartOffset { get; }

        public int EndOffset { get; }

        public static explicit operator TextRange(TextSnapshotRange range)
        {
            return new TextRange(range.StartOffset, range.EndOffset);
        }
    }
}
