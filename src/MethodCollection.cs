/*
 * Soft-casts an object to a WPF Button, giving null when it is not one.
 */
namespace IxdaRex
{
    internal sealed class MethodCollection
    {
        internal static System.Windows.Controls.Button ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.Button;
        }
    }
}
