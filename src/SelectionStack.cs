/*
 * Turns a GridView column into one whose visibility is simply whether it is in a given column
 * collection. The constructor adds the column to that collection, builds a GridViewColumnHeader
 * for it and takes the caption, hint and width from a MethodStack. The Visible setter and MoveTo
 * insert or remove the column, and they call the VisibilityChanged handlers only when membership
 * actually changes. Name and Tooltip read and write the header that the constructor creates.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using IxdaRex;

namespace IxdaRex
{
    public class SelectionStack : GridViewColumn
    {
        private GridViewColumnCollection _collection;
        private MenuItem _menuItem;
        public double MinColumnWidth = 10;

        public string Name
        {
            // Header is cast to GridViewColumnHeader, so this property and Tooltip throw
            // InvalidCastException if Header is replaced with another type.
            get { return ((GridViewColumnHeader)Header).Content.ToString(); }
            set { ((GridViewColumnHeader)Header).Content = value; }
        }

        public string Tooltip
        {
            get { return ((GridViewColumnHeader) Header).ToolTip?.ToString(); }
            set { ((GridViewColumnHeader) Header).ToolTip = value; }
        }

        public string PropertyName;
        public MethodStack TableColumn;

        private Action<SelectionStack> _visibilityChanged;
        public event Action<SelectionStack> VisibilityChanged
        {
            add { _visibilityChanged += value; }
            remove { _visibilityChanged -= value; }
        }

        /// <summary>
        /// Hides the column first so it is never in the collection twice, and index counts
        /// positions after that removal. If the column was visible, handlers fire twice, once for
        /// the removal and once for the insert. Example: [A,B,C] with C.MoveTo(0) goes to [A,B] and
        /// then [C,A,B].
        /// </summary>
        public void MoveTo(int index)
        {
            if (Visible)
            {
                Visible = false;
            }
            _collection.Insert(index, this);
            _visibilityChanged?.Invoke(this);
        }

        public bool Visible
        {
            get { return _collection.Contains(this); }
            set
            {
                if (value == true)
                {
                    if (!Visible)
                    {
                        // A re-shown column always goes to index 0 rather than back to its former
                        // position.
                        _collection.Insert(0, this);
                        _visibilityChanged?.Invoke(this);
                    }
                }
                else
                {
                    if (Visible)
                    {
                        _collection.Remove(this);
                        _visibilityChanged?.Invoke(this);
                    }
                }
            }
        }

        public SelectionStack(GridViewColumnCollection collection, MethodStack tableColumn)
        {
            collection.Add(this);
            Header = new GridViewColumnHeader { Content = tableColumn.Caption };
            if (double.IsNaN(Width) || Width < MinColumnWidth)
                Width = MinColumnWidth;
            Tooltip = tableColumn.Hint;
            Width = tableColumn.UpdateMemory;
            TableColumn = tableColumn;
            // _collection is only set after the Add above, so Visible and MoveTo must not be used
            // before construction finishes.
            _collection = collection;
        }

        /// <summary>
        /// Measures the text using a default TextBlock's font family, style, weight, stretch and
        /// size in the current UI culture.
        /// </summary>
        private double MeasureTextWidth(string text)
        {
            TextBlock tb = new TextBlock();
            FormattedText ft = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, Brushes.Black);
            return new System.Windows.Size(ft.Width, ft.Height).Width;
        }
    }
}
