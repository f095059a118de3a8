namespace IxdaRex
{
    /// <summary>
    /// Casts an object to EditorSettings, throwing InvalidCastException on a mismatch.
    /// </summary>
    internal sealed class FileInvoker
    {
        internal static EditorSettings ClearTextFile(object currentWrapper) => (EditorSettings)currentWrapper;
    }
}
