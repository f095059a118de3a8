namespace IxdaRex
{
    /// <summary>
    /// Casts an object to a controls Image, throwing InvalidCastException for other types.
    /// </summary>
    internal sealed class EditorTable
    {
        internal static System.Windows.Controls.Image ClearTextFile(object currentWrapper) => (System.Windows.Controls.Image)currentWrapper;
    }
}
