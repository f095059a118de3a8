/*
 * Builds a split button from a grid with two controls: a main button in a star-sized column and a
 * 20-pixel arrow button that shows a drawn down arrow. Clicking the main button raises
 * DropDownClosed and then runs Command when it can execute. Pressing the arrow opens the control's
 * ContextMenu under the main button, unless an OnPreOpenDropDown handler returns false.
 * ButtonContent is copied into the main button whenever it changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxdaRex
{
    public class NetworkConverter : ContentControl
    {
        private Button mainButton;
        private Button arrowButton;

        #region "Eventos"

        public event EventHandler<RoutedEventArgs> DropDownClosed;
        public event ActivatorScope OnPreOpenDropDown;

        #endregion


        public NetworkConverter()
        {
            var grid = new Grid();

            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            grid.ColumnDefinitions[1].Width = new GridLength(20, GridUnitType.Pixel);

            mainButton = new Button();
            mainButton.SetValue(Grid.ColumnProperty, 0);
            mainButton.Click += this.Button_Click;

            var _ = grid.Children.Add(mainButton);

            var path = new Path();
            path.Margin = new Thickness(4);
            path.VerticalAlignment = VerticalAlignment.Center;
            path.Width = 6;
            path.Fill = Brushes.Black;
            path.Stretch = Stretch.Uniform;
            path.HorizontalAlignment = HorizontalAlignment.Right;
            // This outline is an arrowhead pointing down inside an 8-by-6 box, scaled uniformly to
            // the path's width of 6.
            path.Data = System.Windows.Media.Geometry.Parse("M 0,0 L 0,2 L 4,6 L 8,2 L 8,0 Z");

            arrowButton = new Button();
            arrowButton.PreviewMouseDown += this.OnMenuMouseDown;
            arrowButton.SetValue(Grid.ColumnProperty, 1);
            arrowButton.Content = path;

            _ = grid.Children.Add(arrowButton);

            Content = grid;
        }

        /// <summary>
        /// Static initializers run in textual order, so this metadata already exists when
        /// ContentCommand is registered below. Its callback runs only on changes, so the
        /// "OutlineProperty" default never reaches the main button, which stays empty until
        /// ButtonContent is set.
        /// </summary>
        static FrameworkPropertyMetadata _ContentCommand = new FrameworkPropertyMetadata("OutlineProperty", System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, OnContentChanged);

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(SelectedCommand); }
            set { this.SetValue(SelectedCommand, value); }
        }

        public static DependencyProperty SelectedCommand =
                DependencyProperty.Register("Command", typeof(ICommand), typeof(NetworkConverter));
        
        public static DependencyProperty ContentCommand =
                DependencyProperty.Register("ButtonContent", typeof(object), typeof(NetworkConverter), _ContentCommand);

        public object ButtonContent
        {
            get { return this.GetValue(ContentCommand); }
            set { this.SetValue(ContentCommand, value); }
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bar = d as NetworkConverter;
            // The cast assumes the property is set only on NetworkConverter, the type it is
            // registered for.
            bar.mainButton.Content = bar.ButtonContent;
        }


        /// <summary>
        /// The handler is on PreviewMouseDown, so the menu opens on press rather than when a click
        /// completes.
        /// </summary>
        private void OnMenuMouseDown(object sender, RoutedEventArgs e)
        {
            this.OpenContextMenu();
        }


        #region Methods

        public void OpenContextMenu()
        {
            if (this.ContextMenu != null)
            {
                bool showMenu = true;
                // With several subscribers, only the value returned by the last one decides
                // whether the menu shows.
                if(OnPreOpenDropDown != null)
                    showMenu = OnPreOpenDropDown(this.ContextMenu);

                if (showMenu)
                {
                    this.ContextMenu.Placement = PlacementMode.Bottom;
                    // The menu is anchored to the main button, so it opens under the whole
                    // control's left part rather than under the arrow.
                    this.ContextMenu.PlacementTarget = mainButton;
                    this.ContextMenu.IsOpen = true;
                }
            }
        }

        public void CloseContextMenu()
        {
            if (this.ContextMenu != null)
                this.ContextMenu.IsOpen = false;
        }


        #endregion

        #region - Events

        #region Button Click

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // DropDownClosed is raised on every main-button click, before the command runs,
            // whether or not any menu was open.
            if (DropDownClosed != null)
                DropDownClosed(sender, e);

            if (Command != null)
            {
                // The SelectedCommand field itself is the parameter passed to both CanExecute and
                // Execute.
                if (Command.CanExecute(SelectedCommand))
                    Command.Execute(SelectedCommand);
            }
        }

        #endregion

        #endregion
    }
}
