// Stand-in for ActiproSoftware.Text.Utility.Ordering (Actipro text model, served by no registry).
namespace ActiproSoftware.Text.Utility
{
    public enum Ordering
    {
        Ascending,
        Descending
    }
}
