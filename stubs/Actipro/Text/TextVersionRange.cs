// Stand-in for ActiproSoftware.Text.ITextVersionRange (Actipro text model, served by no registry): a range that
// follows its text into later snapshots. With no edit tracking, it keeps its offsets, bounded by the new snapshot.
using System;

namespace ActiproSoftware.Text
{
    public class TextVersionRange
    {
        readonly TextSnapshotRange range;

        public TextVersionRange(TextSnapshotRange range)
        {
            this.range = range;
        }

        public TextSnapshotRange Translate(ITextSnapshot snapshot)
        {
            int length = snapshot.Text.Length;
            return new TextSnapshotRange(snapshot, Math.Min(range.StartOffset, length), Math.Min(range.EndOffset, length));
        }
    }
}
