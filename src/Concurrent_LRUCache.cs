/*
 * Stateless helpers for an exception type test, Jint value inequality, resetting awaiters of
 * FileInfo and DirectoryEditor tasks, and allocating arrays of expression trees over ClrThread.
 * Each class holds one static method, and none touches shared data.
 */
namespace IxdaRex
{
    internal sealed class OptionsResolver
    {
        internal static System.Reflection.TargetInvocationException ReduceMethod(object keywordsList)
        {
            // Null or any other exception type yields null rather than an InvalidCastException.
            return keywordsList as System.Reflection.TargetInvocationException;
        }
    }
    internal sealed class OptionsSerializer
    {
        internal static bool ReduceMethod(Jint.Native.JsValue keywordsList, Jint.Native.JsValue pathHandle)
        {
            // True when the two values differ under JsValue's != operator.
            return keywordsList != pathHandle;
        }
    }
    internal sealed class OptionsTableDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo>);
        }
    }
    internal sealed class OutlineAttributeDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<DirectoryEditor> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<DirectoryEditor>);
        }
    }
    internal sealed class OutlineEventArgs
    {
        internal static System.Linq.Expressions.Expression<System.Func<Microsoft.Diagnostics.Runtime.ClrThread, object>>[] ReduceMethod(int keywordsList)
        {
            // A negative size throws OverflowException, zero gives an empty array, and every slot
            // starts null.
            return new System.Linq.Expressions.Expression<System.Func<Microsoft.Diagnostics.Runtime.ClrThread, object>>[keywordsList];
        }
    }
}
