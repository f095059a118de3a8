/*
 * Resets a nullable DateTime, a ControlOptions value and a ClientSite awaiter in the caller's
 * variables, returns the ImageSource type handle and hard-casts to MenuItem. Each reset writes
 * through ref, so the caller's own variable changes.
 */
namespace IxdaRex
{
    internal sealed class PcitureQueue
    {
        internal static void ReduceMethod(ref System.Nullable<System.DateTime> keywordsList)
        {
            // The value becomes null, not DateTime.MinValue.
            keywordsList = default(System.Nullable<System.DateTime>);
        }
    }
    internal sealed class PcitureResolver
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            // The handle is that of the abstract base, not of any derived image type.
            return typeof(System.Windows.Media.ImageSource).TypeHandle;
        }
    }
    internal sealed class PcitureSerializer
    {
        internal static System.Windows.Controls.MenuItem ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.MenuItem)keywordsList;
        }
    }
    internal sealed class PcitureSet
    {
        internal static void ReduceMethod(ref ControlOptions keywordsList)
        {
            keywordsList = default(ControlOptions);
        }
    }
    internal sealed class PcitureSettingsDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<ClientSite> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<ClientSite>);
        }
    }
}
