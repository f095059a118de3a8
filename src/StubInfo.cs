/*
 * Keeps a grid view's column-header sorting and its row order in step with a dialog object. A
 * header click reaches ClearTemplate, which runs Sort to cycle the sort direction, pass the
 * column's sort key and direction to the dialog through RebuildToolbox, and move the arrow adorner
 * to the clicked header. When the dialog raises HidePage, a reorder is queued on the dispatcher,
 * and ReorderRows then arranges the bound rows to match the order that the dialog's TestDirectory
 * returns. The rows collection must be set through ReduceMethod before a reorder runs, since
 * ReorderRows reads it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using IxdaRex.WPF;

namespace IxdaRex
{
    /// <summary>
    /// Sort support logic.
    /// </summary>
    public class StubInfo
    {
        private readonly DialogToken dialog;
        /// <summary>
        /// This is the header now showing the sort arrow and its direction, kept after each sort so
        /// that the next click can remove the old arrow.
        /// </summary>
        private GridViewColumnHeader sortedHeader;
        private ListSortDirection? sortDirection;
        /// <summary>
        /// The value is 0 when no reorder is queued and 1 while one is waiting or running.
        /// </summary>
        private int reorderPending = 0;
        private Dispatcher dispatcher;
        private ObservableCollection<IxdaRex.WPF.HopRow> rows;

        public StubInfo(DialogToken keywordsList, Dispatcher pathHandle)
        {
            dispatcher = pathHandle;
            dialog = keywordsList;

            // The subscription is never removed in this class, so every HidePage queues a reorder.
            dialog.HidePage += new StubContext(OnSortChanged);
        }

        public void ReduceMethod(ObservableCollection<IxdaRex.WPF.HopRow> keywordsList)
        {
            rows = keywordsList;
        }

        public void UncheckGroup()
        {
            dialog.AddWindow();
        }

        private void Sort(GridViewColumnHeader header, bool toggle)
        {
            var processQueue = IxdaRex.ProjectList.ReduceMethod(header.Column);
            // The sort key comes from the column's lookup entry when there is one; otherwise
            // CommandConverter.Value is used.
            var methodStack = processQueue != null ? processQueue.TableColumn : CommandConverter.Value;

            if (sortedHeader != null && sortDirection != null)
            {
                RemoveSortAdorner(sortedHeader);

                // When a different key is chosen and either key has no ProjectTable entry, the
                // current direction is passed by reference to PaneService.ReduceMethod.
                if (!ReferenceEquals(dialog.CurrentSort, methodStack))
                {
                    if (IxdaRex.ProjectTable.ReduceMethod(methodStack) == null || IxdaRex.ProjectTable.ReduceMethod(dialog.CurrentSort) == null)
                    {
                        IxdaRex.PaneService.ReduceMethod(ref sortDirection);
                    }
                }
            }

            // Toggling turns no direction into Ascending and Ascending into Descending, and it
            // hands Descending to PaneService.ReduceMethod.
            if (toggle)
            {
                if (!sortDirection.HasValue)
                {
                    sortDirection = ListSortDirection.Ascending;
                }
                else
                {
                    if (sortDirection == ListSortDirection.Descending)
                    {
                        IxdaRex.PaneService.ReduceMethod(ref sortDirection);
                    }
                    else
                    {
                        sortDirection = ListSortDirection.Descending;
                    }
                }
            }

            if (methodStack != null)
            {
                // With no direction, the dialog gets a null key; the bool is true only for
                // Ascending.
                dialog.RebuildToolbox(sortDirection != null?methodStack:null ,
                sortDirection == ListSortDirection.Ascending ? true : false);

                sortedHeader = header;

                if (sortDirection.HasValue) AddSortAdorner(header, sortDirection.Value,
                    ConnectionInvoker.Value);
            }
        }

        private void ScheduleReorder()
        {
            // Only the caller that flips the flag from 0 to 1 queues work, so a burst of HidePage
            // events leaves a single pending ReorderRows at Background priority.
            if (Interlocked.CompareExchange(ref reorderPending, 1, 0) == 0)
            {
                PageSerializer.ClearTextFile(dispatcher, new Action(ReorderRows), DispatcherPriority.Background);
            }
        }

        private static void AddSortAdorner(GridViewColumnHeader header, ListSortDirection direction, ImageSource image)
        {
            var data = AdornerLayer.GetAdornerLayer(header);
            // GetAdornerLayer returns null when no adorner layer sits above the header, and then
            // no arrow is added.
            if (data == null) return;
            // Hit testing is off so the arrow does not take clicks meant for the header.
            data.Add(new SortAdorner(header, direction, image) { IsHitTestVisible = false });
        }

        private static void RemoveSortAdorner(GridViewColumnHeader header)
        {
            var containerStack = AdornerLayer.GetAdornerLayer(header);

            var adorners = containerStack?.GetAdorners(header);

            if (adorners == null) return;

            foreach (var properties in adorners)
            {
                // Only sort arrows are removed; other adorners on the header stay.
                if (properties is SortAdorner)
                {
                    containerStack.Remove(properties);
                }
            }

        }

        public void ClearTemplate(object keywordsList, RoutedEventArgs pathHandle)
        {
            var child = AspectEditor.ReduceMethod(pathHandle.OriginalSource);

            if (child != null)
            {
                // Padding headers fill the space past the last column and have no column of their
                // own, so they are not sorted.
                if (child.Role != GridViewColumnHeaderRole.Padding)
                {
                    Sort(child, true);
                }
            }
        }

        private void OnSortChanged(object sender)
        {
            ScheduleReorder();
        }

        private void ReorderRows()
        {
            var docks = dialog.TestDirectory().ToList();

            var itemIndices =
                new Dictionary<ProjectSet, WPF.HopRow>(rows.Count);
            // Walks backwards so that when two rows share a TraceGraphRow, the earliest one is
            // written last and is the one kept.
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                var target = rows[i];
                if (target?.TraceGraphRow != null) itemIndices[target.TraceGraphRow] =
                    target;
            }

            // Each dock's ul key moves its row to the dock's index, so the rows end up in dock
            // order. For example, with docks [B, A] and rows [A, B], at i 0 B moves from 1 to 0,
            // giving [B, A], and at i 1 A is already in place. Docks whose key has no row are
            // skipped.
            for (var i = 0; i < docks.Count; i++)
            {
                WPF.HopRow gi;
                var leftRoot = docks[i].ul;
                if (leftRoot != null)
                {
                    if (!itemIndices.TryGetValue(leftRoot, out gi)) continue;
                    var indexOf = rows.IndexOf(itemIndices[leftRoot]);
                    if (indexOf >= 0 && indexOf != i && i < rows.Count) rows.Move(indexOf, i);
                }

            }

            // This finds the first row for which LineSet.ReduceMethod returns non-null and moves
            // that row to the end.
            var lastTraceTarget = -1;
            for (int i = 0; i < rows.Count; i++)
            {
                if (LineSet.ReduceMethod(rows[i]) != null)
                {
                    lastTraceTarget = i;
                    break;
                }
            }
            if (lastTraceTarget != -1)
            {
                if (lastTraceTarget != rows.Count && rows.Count > 1) rows.Move(lastTraceTarget, rows.Count - 1);
            }

            // Resetting the flag lets the next HidePage queue another reorder.
            Interlocked.Decrement(ref reorderPending);
        }

        private class SortAdorner : Adorner
        {
            private GridViewColumnHeader header;
            private ListSortDirection direction;

            private ImageSource image;

            public SortAdorner(GridViewColumnHeader keywordsList, ListSortDirection pathHandle, ImageSource userData) : base(keywordsList)
            {
                header = keywordsList;
                direction = pathHandle;
                image = userData;
            }

            private Geometry CreateArrowGeometry()
            {
                // This builds a triangle 10 wide and 5 tall, 13 px in from the header's right
                // edge. For a 100 by 24 header, the base runs from (87, 9) to (97, 9) with the
                // apex at (92, 14), pointing down for Descending; Ascending swaps the y values so
                // the triangle points up.
                double x = header.ActualWidth - 13;
                double x1 = x + 10;
                double x2 = x + 5;

                double y1 = header.ActualHeight / 2 - 3;
                double y2 = y1 + 5;

                if (direction == ListSortDirection.Ascending)
                {
                    var t = y1;
                    y1 = y2;
                    y2 = t;
                }

                var lineGeometry = new PathSegmentCollection
                {
                    new LineSegment(new Point(x1, y1), true),
                    new LineSegment(new Point(x2, y2), true)
                };

                var pathFigure = new PathFigure(new Point(x, y1), lineGeometry, true);
                var triangleFigure = new PathGeometry(new PathFigureCollection { pathFigure });

                return triangleFigure;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                // A supplied image replaces the triangle and is drawn 10 by 10 in the same
                // right-edge spot, centred vertically.
                if (image != null)
                {
                    double x = header.ActualWidth - 13;
                    double y = header.ActualHeight / 2 - 5;

                    drawingContext.DrawImage(image, new Rect(x, y, 10, 10));
                }
                else
                {
                    drawingContext.DrawGeometry(new SolidColorBrush(Colors.Gray) { Opacity = 0.5 }, null, CreateArrowGeometry());
                }
            }

        }
    }
}
