// Stand-in for ActiproSoftware.Windows.Controls.Editors.PartEditBox (Actipro Editors, served by no registry): an edit
// box with a drop-down button and drop-down content. It keeps the drop-down state and raises DropDownClosed when the
// drop-down closes; it has no template of its own.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Editors
{
    public class PartEditBox : Control
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(PartEditBox), new PropertyMetadata(false, OnIsDropDownOpenChanged));

        public static readonly DependencyProperty DropDownButtonVisibilityProperty = DependencyProperty.Register(
            "DropDownButtonVisibility", typeof(Visibility), typeof(PartEditBox), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            "DropDownContent", typeof(object), typeof(PartEditBox), new PropertyMetadata(null));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public Visibility DropDownButtonVisibility
        {
            get { return (Visibility)GetValue(DropDownButtonVisibilityProperty); }
            set { SetValue(DropDownButtonVisibilityProperty, value); }
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public event RoutedEventHandler DropDownClosed;

        static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (PartEditBox)d;
            if (!(bool)e.NewValue)
            {
                box.DropDownClosed?.Invoke(box, new RoutedEventArgs());
            }
        }
    }
}
