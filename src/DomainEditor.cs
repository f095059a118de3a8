/*
 * Manages breakpoint indicators in an Actipro editor document. One method moves the
 * current-statement marker to the next enabled breakpoint found from an offset. The other toggles
 * a breakpoint at an offset.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging.Implementation;

namespace IxdaRex
{
    internal static class DomainEditor
    {
        public static TextSnapshotOffset PublishIcon(IEditorDocument document, TextSnapshotOffset offset)
        {
            if (!offset.IsDeleted)
            {
                var options = new TagSearchOptions<BreakpointIndicatorTag>();
                // Disabled breakpoints are skipped, so the search lands on the next enabled one.
                options.Filter = candidate => candidate.Tag.IsEnabled;

                var tagRange = document.IndicatorManager.Breakpoints.FindNext(offset, options);
                if (tagRange != null)
                {
                    // The tag's range is translated into the offset's snapshot, so the returned
                    // offset and the marker both match the caller's text version.
                    var range = tagRange.VersionRange.Translate(offset.Snapshot);
                    var result = new TextSnapshotOffset(range.Snapshot, range.EndOffset);

                    document.IndicatorManager.CurrentStatement.SetInstance(range);
                    return result;
                }
            }

            // Reached when the offset is deleted or no enabled breakpoint is found; the marker is
            // cleared and Deleted returned.
            document.IndicatorManager.CurrentStatement.Clear();
            return TextSnapshotOffset.Deleted;
        }

        public static void ResolvePlugin(TextSnapshotOffset offset, bool isEnabled)
        {
            var editorDocument = DatabaseEditorComponentEventArgs.PublishIcon(offset.Snapshot.Document);
            // Returns quietly when the snapshot's document is not an IEditorDocument.
            if (editorDocument == null)
            {
                return;
            }

            var range = new TextSnapshotRange(offset.Snapshot, offset.Offset);
            var tag = new BreakpointIndicatorTag();
            tag.IsEnabled = isEnabled;

            editorDocument.IndicatorManager.Breakpoints.Toggle(range, tag);
        }
    }
}
