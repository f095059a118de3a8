/*
 * Callback signature that receives the running ISquad.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    public delegate void SymbolCollection(Seldevel.Persistence.ISquad runningSquad);
}
