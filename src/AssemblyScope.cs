/*
 * Callback type that receives ICollectorStatusEventArgs and returns nothing.
 */
using Seldevel.Controller;

namespace IxdaRex;

public delegate void AssemblyScope(ICollectorStatusEventArgs args);
