/*
 * Casts an object to GridViewColumnHeader with as, returning null for any other type.
 */
namespace IxdaRex
{
    internal sealed class Domain
    {
        internal static System.Windows.Controls.GridViewColumnHeader ClearTextFile(object currentWrapper) => currentWrapper as System.Windows.Controls.GridViewColumnHeader;
    }
}
