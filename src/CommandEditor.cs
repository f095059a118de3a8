/*
 * Abstract docking document window whose three virtual operations do nothing by default, so
 * subclasses override only those they support.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex {
  public abstract class CommandEditor : DocumentWindow {
    public CommandEditor() : base(false) { }
    public CommandEditor(DockSite dockSite) : base(dockSite) { }

    public virtual void ClearTextFile() { }
    public virtual void CopyPciture() { }
    public virtual void PrintBitmap() { }
  }
}
