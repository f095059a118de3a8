/*
 * A WPF user control that holds three shared background brushes for good, warning and critical
 * states, each built from ToolbarFactory.ColorBrush with a ControlScope value.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace IxdaRex
{
    public partial class DeviceDictionary : UserControl
    {
        public DeviceDictionary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static initializers run once per type, and the private setters let only this class
        /// replace the brushes.
        /// </summary>
        public static Brush BackColorGood { get; private set; } = ToolbarFactory.ColorBrush(ControlScope.keywordsList);
        public static Brush BackColorWarn { get; private set; } = ToolbarFactory.ColorBrush(ControlScope.pathHandle);
        public static Brush BackColorCrit { get; private set; } = ToolbarFactory.ColorBrush(ControlScope.userData);
    }
}
