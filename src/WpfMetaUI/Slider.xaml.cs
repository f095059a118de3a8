using System.Windows.Controls;

namespace WpfMetaUI
{
    /// <summary>
    /// Interaction logic for Slider.xaml
    /// </summary>
    public partial class Slider : UserControl
    {
        public Slider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Value label is not bound to the slider; it changes only when this runs.
        /// </summary>
        public void UpdateLabel()
        {
            // generically help the overall application update the label text of the label
            lbValue.Content = this.slider.Value.ToString();
        }
    }
}
