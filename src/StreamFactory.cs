/*
 * Defines an attached property, IsLeftClickEnabled, that makes a left click open an element's
 * context menu. Setting it true on a ButtonBase subscribes to Click; on any other UIElement it
 * subscribes to MouseLeftButtonUp. Setting it false removes the same handler. The handler opens
 * the element's ContextMenu, if it has one, just below the element.
 */
using System.Management.Instrumentation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxdaRex
{
    public static class StreamFactory
    {
        public static readonly DependencyProperty IsLeftClickEnabledProperty =
            DependencyProperty.RegisterAttached("IsLeftClickEnabled", typeof (bool), typeof (MethodManager),
                                                      new UIPropertyMetadata(false, IsLeftClickEnabledChanged));

        public static bool GetIsLeftClickEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsLeftClickEnabledProperty);
        }

        public static void SetIsLeftClickEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLeftClickEnabledProperty, value);
        }

        private static void IsLeftClickEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement uiElement = sender as UIElement;
            if (uiElement != null)
            {
                // A missing or non-bool value counts as false and takes the unsubscribe branch.
                if ((e.NewValue as bool?) == true)
                {
                    if (uiElement as ButtonBase != null)
                    {
                        (uiElement as ButtonBase).Click += LoadConnection;
                        // Returning here keeps a button from being hooked to both Click and
                        // MouseLeftButtonUp, which would open the menu twice.
                        return;
                    }
                    // LoadConnection takes RoutedEventArgs, which fits MouseButtonEventHandler
                    // because the parameter type is a base class.
                    uiElement.MouseLeftButtonUp += LoadConnection;
                }
                else
                {
                    if (uiElement as ButtonBase != null)
                    {
                        (uiElement as ButtonBase).Click -= LoadConnection;
                        return;
                    }
                    uiElement.MouseLeftButtonUp -= LoadConnection;
                }
            }
        }

        private static void LoadConnection(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                if (fe.ContextMenu != null)
                {
                    // Anchors the menu to the clicked element so it appears below that element
                    // instead of at the mouse pointer.
                    fe.ContextMenu.PlacementTarget = fe;
                    fe.ContextMenu.Placement = PlacementMode.Bottom;
                    fe.ContextMenu.IsOpen = true;
                }
            }
        }
    }
}
