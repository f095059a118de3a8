/*
 * Holds one static Actipro DocumentWindow, which is null until some code assigns it.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    internal sealed class ServerStack
    {
        internal static DocumentWindow keywordsList;
    }
}
