/*
 * Two helpers reset task awaiters held by the caller to their default, and a third tests whether
 * an object is a WPF TabControl. After a reset, the awaiter variable holds no task.
 */
namespace IxdaRex
{
    internal sealed class PathManagerDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<DeviceAttribute> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<DeviceAttribute>);
        }
    }
    internal sealed class PathResolverDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.LegacyMigrations.MigrationResult> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.LegacyMigrations.MigrationResult>);
        }
    }
    internal sealed class PathScopeDeviceStream
    {
        internal static System.Windows.Controls.TabControl ReduceMethod(object keywordsList)
        {
            // Gives null for null or for any non-TabControl object instead of throwing.
            return keywordsList as System.Windows.Controls.TabControl;
        }
    }
}
