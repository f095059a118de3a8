/*
 * Returns the number of ComboBoxItem entries as nuint; null throws NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class MenuDictionaryPackageStack
    {
        internal static nuint HideFile(System.Windows.Controls.ComboBoxItem[] queryPosition) => (nuint)queryPosition.Length;
    }
}
