using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxdaRex
{
    /// <summary>
    /// Content of the error popup shown next to an input: the message, and the details below it
    /// when there are any.
    /// </summary>
    public class FormSettings : Border
    {
        public FormSettings(string message, string details)
        {
            Background = SystemColors.InfoBrush;
            BorderBrush = Brushes.DarkRed;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(6);
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, MaxWidth = 320 });
            if (!string.IsNullOrEmpty(details))
            {
                panel.Children.Add(new TextBlock { Text = details, TextWrapping = TextWrapping.Wrap, MaxWidth = 320, Margin = new Thickness(0, 4, 0, 0) });
            }
            Child = panel;
        }
    }
}
