/*
 * An abstract Actipro DocumentWindow base with two constructors, one passing false to the base and
 * one passing a DockSite, plus three empty virtual hooks for derived windows.
 */
using ActiproSoftware.Windows.Controls.Docking;
using IxdaRex.WPF;
namespace IxdaRex
{
    public abstract class ConditionEventArgs : DocumentWindow
    {
        public ConditionEventArgs()
            : base(false)
        {
        }
        
        public ConditionEventArgs(DockSite site)
            : base(site)
        {
        }
        
        public virtual void ReduceMethod()
        {
        }
        
        public virtual void UncheckGroup()
        {
        }
        
        public virtual void UpdateMemory()
        {
        }
    }
}
