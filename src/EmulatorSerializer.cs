using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxdaRex
{
    /// <summary>
    /// Adds an attached bool property, IsLeftClickEnabled, that makes a left click open an
    /// element's context menu directly below it. Setting the property true subscribes
    /// OnElementClicked: through Click for a Button, otherwise through MouseLeftButtonUp. Setting
    /// it false removes the same handler, and elements that are not UIElements are ignored.
    /// </summary>
    public static class EmulatorSerializer
    {
        #region "Propiedades y funciones"

        public static readonly DependencyProperty IsLeftClickEnabledProperty = DependencyProperty.RegisterAttached(
            "IsLeftClickEnabled", typeof(bool), typeof(EmulatorSerializer), new UIPropertyMetadata(false, OnIsLeftClickEnabledChanged));

        public static bool GetIsLeftClickEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLeftClickEnabledProperty);
        }

        public static void SetIsLeftClickEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLeftClickEnabledProperty, value);
        }

        /// <summary>
        /// Removal works with a newly created delegate because delegates to the same static method
        /// compare equal. Setting the property to true twice subscribes twice.
        /// </summary>
        private static void OnIsLeftClickEnabledChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                // A null or non-bool new value counts as false and takes the unsubscribe path.
                if ((e.NewValue as bool?).GetValueOrDefault(false))
                {
                    if ((element as Button) != null)
                    {
                        ((Button)element).Click += new RoutedEventHandler(OnElementClicked);
                        return;
                    }
                    element.MouseLeftButtonUp += new MouseButtonEventHandler(OnElementClicked);
                }
                else
                {
                    if ((element as Button) != null)
                    {
                        ((Button)element).Click -= new RoutedEventHandler(OnElementClicked);
                        return;
                    }
                    element.MouseLeftButtonUp -= new MouseButtonEventHandler(OnElementClicked);
                }
            }
        }

        /// <summary>
        /// One method serves both events because MouseButtonEventArgs derives from RoutedEventArgs.
        /// A sender that is not a FrameworkElement, or that has no ContextMenu, does nothing.
        /// </summary>
        private static void OnElementClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                if (element.ContextMenu != null)
                {
                    // The target must be set so that Bottom placement positions the menu relative
                    // to the clicked element.
                    element.ContextMenu.PlacementTarget = element;
                    element.ContextMenu.Placement = PlacementMode.Bottom;
                    element.ContextMenu.IsOpen = true;
                }
            }
        }
        #endregion
    }
}
