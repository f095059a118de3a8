/*
 * Renders the visible, loaded windows of the running application whose type name contains
 * "OmniFocus" into one PNG image, stacked top to bottom. The timeout overload runs that capture on
 * the dispatcher thread of MethodQueue.Current and waits at most the given time. It returns
 * StoreEventArgs.keywordsList when the capture throws, runs too long, or finds nothing to draw.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.IO.Compression;
using Seldevel.ExceptionManagement;
using Seldevel.Common;
using NLog;

namespace IxdaRex
{
    internal class PartitionInfo
    {
        public static byte[] ReduceMethod()
        {
            //get all the windows that are being shown then stack them 
            double width = 0;
            double totalHeight = 0;

            var windows = Application.Current.Windows.OfType<Window>()
                .Where(window => window.GetType().Name.Contains("OmniFocus"))
                .Where(window => window.IsVisible && window.IsLoaded && window.IsInitialized)
                .OrderBy(window => window.IsActive);

            DrawingVisual drawingVisual = new DrawingVisual();
            RenderTargetBitmap rtb;

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                //draw each of the windows below the previous one
                foreach (var window in windows)
                {
                    var size = window.RenderSize;

                    VisualBrush vb = new VisualBrush(window);
                    dc.DrawRectangle(vb, null, new Rect(new Point(0, totalHeight), size));

                    width = width > size.Width ? width : size.Width;
                    // The image is as wide as the widest window and as tall as all windows
                    // together. For example, windows of 800x600 and 1024x300 give 1024x900, with
                    // the second drawn at y=600.
                    totalHeight += size.Height;
                }
            }

            if ((int)width <= 0 || (int)totalHeight <= 0)
                return StoreEventArgs.keywordsList;
            rtb = new RenderTargetBitmap((int)width, (int)totalHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(drawingVisual);

            PngBitmapEncoder pbe = new PngBitmapEncoder();
             pbe.Frames.Add(BitmapFrame.Create(rtb));

            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            pbe.Save(memoryStream);


            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // PNG bytes written.
            return memoryStream.GetBuffer();        
        }

        public static byte[] ReduceMethod(TimeSpan timeout)
        {
            byte[] screenshot;

            // On the dispatcher thread itself, waiting on the event would keep the queued capture
            // from ever running, so the capture is done directly.
            if (Thread.CurrentThread.ManagedThreadId == (MethodQueue.Current).Dispatcher.Thread.ManagedThreadId)
                return ReduceMethod();

            var resetEvent = new ManualResetEvent(false);

            screenshot = StoreEventArgs.keywordsList;

            var op = (MethodQueue.Current).Dispatcher.InvokeAsync(() =>
          {
              try
              {
                  screenshot = ReduceMethod();
              }
              catch { }
              finally
              {
                  // Set in finally so the waiting thread wakes even when the capture throws. The
                  // fallback value is then returned.
                  resetEvent.Set();
              }
          });

            bool success = resetEvent.WaitOne(timeout);

            return screenshot;
        }
    }
}
