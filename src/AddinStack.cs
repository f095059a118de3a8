/*
 * Hosts a user control whose three static brushes are built once, when the type initializes, from
 * colors held on BuilderSerializer, so every instance shares them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

 namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for AddinStack.xaml
    /// </summary>
    public partial class AddinStack : UserControl
    {
        public AddinStack()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The brushes have private setters, so only this class can replace them, and callers read
        /// the same instances.
        /// </summary>
        public static Brush BackColorGood { get; private set; } = new SolidColorBrush(BuilderSerializer.wrapperCount);
        public static Brush BackColorWarn { get; private set; } = new SolidColorBrush(BuilderSerializer.addressAvailable);
        public static Brush BackColorCrit { get; private set; } = new SolidColorBrush(BuilderSerializer.lockDisposed);
    }
}
