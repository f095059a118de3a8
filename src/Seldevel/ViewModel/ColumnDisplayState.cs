/*
 * Holds one column's layout state: position, width, definition name and visibility, all settable
 * without validation.
 */
namespace Seldevel.ViewModel
{
    public class ColumnDisplayState
    {
        public ColumnDisplayState()
        {
        }

        public int Index { get; set; }

        public double Width { get; set; }

        public string ColDefName { get; set; }

        public bool Hidden { get; set; }
    }
}
