// Stand-in for ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGridPropertyItem (Actipro PropertyGrid, served
// by no registry): one name/value row of the grid.
namespace ActiproSoftware.Windows.Controls.PropertyGrid
{
    public class PropertyGridPropertyItem
    {
        public string ValueName { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return ValueName + " = " + Value;
        }
    }
}
