/*
 * Callback type that receives IHostNameResolutionArgs and returns nothing.
 */
using Seldevel.Model;

namespace IxdaRex;

public delegate void CommandToken(IHostNameResolutionArgs args);
