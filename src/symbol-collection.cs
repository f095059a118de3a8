using ActiproSoftware.Windows.Controls.Docking;
using Seldevel.AnonymousProxies;

namespace IxdaRex
{
    /// <summary>
    /// Callback receiving the running squad.
    /// </summary>
    public delegate void SymbolCollection(Seldevel.Persistence.ISquad runningSquad);
}
