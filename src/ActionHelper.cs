/*
 * Callback type that takes one IMagnetoClientConnectionChangedArgs and returns nothing, so
 * handlers can be stored and invoked later.
 */
using Seldevel.Controller;

namespace IxdaRex
{

    public delegate void ActionHelper(IMagnetoClientConnectionChangedArgs args);
}
