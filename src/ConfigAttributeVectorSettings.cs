using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace IxdaRex
{
    sealed class ConfigAttributeVectorSettings
    {
        /// <summary>
        /// Casts to the fully qualified SyntaxEditor control type; an object of another type throws
        /// InvalidCastException.
        /// </summary>
        internal static global::ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor SplitSymbol(object wrapperCount)
        {
            return (global::ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor)wrapperCount;
        }
    }
}
