using System.Collections.Generic;
using System.Windows.Media;
using Seldevel.ViewModel;

namespace IxdaRex
{
    /// <summary>
    /// Caches a Color and a SolidColorBrush for each scheme in static dictionaries, so repeated
    /// calls for an equal scheme return the same instance. ColorBrush builds its brush from Color,
    /// which fills both caches on first use.
    /// </summary>
    public static class ToolbarFactory
    {
        private static Dictionary<ToolboxStack, Brush> _Brushes = new Dictionary<ToolboxStack, Brush>();
        private static Dictionary<ToolboxStack, System.Windows.Media.Color> _Colors = new Dictionary<ToolboxStack, System.Windows.Media.Color>();

        public static Brush ColorBrush(this ToolboxStack scheme)
        {
            Brush b;
            if (!_Brushes.TryGetValue(scheme, out b))
            {
                b = new System.Windows.Media.SolidColorBrush(scheme.Color());
                _Brushes.Add(scheme, b);
            }

            return b;
        }

        public static System.Windows.Media.Color Color(this ToolboxStack scheme)
        {
            System.Windows.Media.Color c;
            if (!_Colors.TryGetValue(scheme, out c))
            {
                // Alpha, UnregisterView, HidePage and TestDirectory supply the alpha, red, green
                // and blue channels, in that order.
                c = System.Windows.Media.Color.FromArgb(scheme.Alpha, scheme.UnregisterView, scheme.HidePage, scheme.TestDirectory);
                _Colors.Add(scheme, c);
            }

            return c;
        }
    }
}
