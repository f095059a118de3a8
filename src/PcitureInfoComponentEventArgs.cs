/*
 * Converts an Actipro TextSnapshotRange to a TextRange through the cast that the two types allow.
 */
using ActiproSoftware.Text;

namespace IxdaRex
{
    internal sealed class PcitureInfoComponentEventArgs
    {
        internal static TextRange PublishIcon(TextSnapshotRange nameID)
        {
            return (TextRange)nameID;
        }
    }
}
