// Stand-in for ActiproSoftware.Shared.Wpf: the resource keys of Actipro's shared theme that the program names.
// With no Actipro theme, each key is the style key of the WPF control whose themed style it stands for.
namespace ActiproSoftware.Windows.Themes
{
    public static class SharedResourceKeys
    {
        /// <summary>The style of text boxes.</summary>
        public static readonly object TextBoxBaseStyleKey = typeof(System.Windows.Controls.TextBox);
    }
}
