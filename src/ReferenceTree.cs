/*
 * Helpers that move the editor's current-statement marker to enabled breakpoints and toggle
 * breakpoints at an offset.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators;

namespace IxdaRex
{
    static class ReferenceTree
    {
        /// <summary>
        /// Searches forward from offset for the next enabled breakpoint, translates its range into
        /// offset's snapshot and marks it as the current statement. The returned end offset lets a
        /// caller resume the search after it. A deleted offset or no match clears the marker and
        /// returns Deleted.
        /// </summary>
        public static TextSnapshotOffset ReduceMethod(IEditorDocument document, TextSnapshotOffset offset)
        {
            if (!offset.IsDeleted)
            {
                var options = new TagSearchOptions<BreakpointIndicatorTag>();
                options.Filter = tagRange => tagRange.Tag.IsEnabled;
                var breakpoint = document.IndicatorManager.Breakpoints.FindNext(offset, options);
                if (breakpoint != null)
                {
                    var range = breakpoint.VersionRange.Translate(offset.Snapshot);
                    var endOffset = new TextSnapshotOffset(range.Snapshot, range.EndOffset);
                    var instance = document.IndicatorManager.CurrentStatement.SetInstance(range);
                    return endOffset;
                }
            }
            document.IndicatorManager.CurrentStatement.Clear();
            return TextSnapshotOffset.Deleted;
        }

        public static void UncheckGroup(TextSnapshotOffset offset, bool isEnabled)
        {
            var document = ServerSiteDeviceStream.ReduceMethod(offset.Snapshot.Document);
            // Nothing happens when no editor document is found for the snapshot.
            if (document == null) return;
            // The breakpoint range is empty and sits at the offset, and its tag carries the
            // supplied enabled flag.
            var range = new TextSnapshotRange(offset.Snapshot, offset.Offset);
            var tag = new BreakpointIndicatorTag();
            tag.IsEnabled = isEnabled;
            var instance = document.IndicatorManager.Breakpoints.Toggle(range, tag);
        }
    }
}
