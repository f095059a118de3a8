/*
 * Alert panel contract covering size queries, screen-coordinate mapping, and overlay, refresh and
 * focus control. ParentPanel returns the same interface, so panels can nest.
 */
using System.Windows;

namespace IxdaRex.WPF
{
    public interface IAlertPanel
    {
        double Width
        {
            get;
        }

        double Height
        {
            get;
        }

        /// <summary>
        /// Rendered size, which can differ from Width and Height; for a WPF element those are NaN
        /// when auto-sized.
        /// </summary>
        double ActualWidth
        {
            get;
        }

        double ActualHeight
        {
            get;
        }

        Point PointToScreen(Point point);

        void Close();

        void SetOverlay(object overlayWindow);

        AlertScriptedPage MetaCtrl
        {
            get;
        }

        IAlertPanel ParentPanel
        {
            get;
        }

        void Refresh();

        void ValidateFocus();
    }
}
