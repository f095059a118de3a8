namespace IxdaRex
{
    /// <summary>
    /// Helpers for an LndDataMessage handler cast, counting ICollectorSessionData arrays,
    /// allocating tuple and Point arrays, comparing URIs and soft-casting to
    /// ControlElementPosition. They share no state.
    /// </summary>
    internal sealed class PcitureDesigner
    {
        internal static System.Action<MagHubShared.Messaging.Messages.SentinelMessages.LndDataMessage> ReduceMethod(object keywordsList)
        {
            return (System.Action<MagHubShared.Messaging.Messages.SentinelMessages.LndDataMessage>)keywordsList;
        }
    }
    internal sealed class PcitureDictionaryDeviceStream
    {
        internal static nuint ReduceMethod(Seldevel.Controller.ICollectorSessionData[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PcitureEditorDeviceStream
    {
        internal static System.ValueTuple<string, object>[] ReduceMethod(int keywordsList)
        {
            // Each tuple slot starts with a null string and a null object.
            return new System.ValueTuple<string, object>[keywordsList];
        }
    }
    internal sealed class PcitureFactory
    {
        internal static bool ReduceMethod(System.Uri keywordsList, System.Uri pathHandle)
        {
            // Uri's == compares by value and ignores fragments, so two addresses that differ only
            // after the # count as equal.
            return keywordsList == pathHandle;
        }
    }
    internal sealed class PcitureInvoker
    {
        internal static System.Windows.Point[] ReduceMethod(int keywordsList)
        {
            // Points start at (0, 0), and a negative count throws OverflowException.
            return new System.Windows.Point[keywordsList];
        }
    }
    internal sealed class PcitureManager
    {
        internal static Seldevel.ScriptedDOMPage.ControlElementPosition ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.ScriptedDOMPage.ControlElementPosition;
        }
    }
}
