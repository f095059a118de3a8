/*
 * A list-item control that wraps caller-supplied InnerContent, carries the data it represents in
 * SourceItem and turns user actions into two bubbling routed events. The remove button raises
 * Remove and a left click on the control raises Click, so a parent such as a list can handle
 * either event for all items in one place and read SourceItem from the sender.
 */
namespace IxdaRex
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxdaRex.WPF;

    /// <summary>
    /// Interaction logic for ToolboxCollection.xaml
    /// </summary>
    public partial class ToolboxCollection : UserControl
    {
        public ToolboxCollection()
        {
            this.InitializeComponent();

            this._removeButton.Click += this._removeButton_Click;
            // The command can always execute, so every left click that reaches this binding raises
            // Click.
            this.InputBindings.Add(new MouseBinding(new DelegatedCommand() { ExecuteDelegate = this.RaiseClick, CanExecuteDelegate = () => true }, new MouseGesture(MouseAction.LeftClick)));
        }

        public static readonly DependencyProperty InnerContentProperty = DependencyProperty.Register("InnerContent", typeof(FrameworkElement), typeof(ToolboxCollection), new UIPropertyMetadata(null));

        public FrameworkElement InnerContent
        {
            get { return (FrameworkElement)this.GetValue(InnerContentProperty); }
            set { this.SetValue(InnerContentProperty, value); }
        }

        public static readonly RoutedEvent RemoveEvent = EventManager.RegisterRoutedEvent("Remove", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToolboxCollection));

        public event RoutedEventHandler Remove
        {
            add { this.AddHandler(RemoveEvent, value); }
            remove { this.RemoveHandler(RemoveEvent, value); }
        }

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToolboxCollection));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Left with no metadata, so it defaults to null until set or bound.
        /// </summary>
        public static readonly DependencyProperty SourceItemProperty = DependencyProperty.Register("SourceItem", typeof(object), typeof(ToolboxCollection));

        public object SourceItem
        {
            get { return this.GetValue(SourceItemProperty); }
            set { this.SetValue(SourceItemProperty, value); }
        }

        /// <summary>
        /// Defaults to false, since no metadata is given.
        /// </summary>
        public static readonly DependencyProperty XDeleteButtonVisibleProperty = DependencyProperty.Register("XDeleteButtonVisible", typeof(bool), typeof(ToolboxCollection));

        public bool XDeleteButtonVisible
        {
            get { return (bool)this.GetValue(XDeleteButtonVisibleProperty); }
            set { this.SetValue(XDeleteButtonVisibleProperty, value); }
        }

        private void _removeButton_Click(object sender, RoutedEventArgs e)
        {
            // Marks the button's own Click as handled so that it stops bubbling, leaving Remove as
            // the only event its ancestors receive.
            e.Handled = true;
            RoutedEventArgs args = new RoutedEventArgs(ToolboxCollection.RemoveEvent);
            this.RaiseEvent(args);
        }

        private void RaiseClick()
        {
            this.RaiseEvent(new RoutedEventArgs(ToolboxCollection.ClickEvent));
        }
    }
}
