/*
 * Callback type that takes one IMaghubProtocolConfiguredArgs and returns nothing, so handlers can
 * be stored and invoked later.
 */
using Seldevel.Controller;

namespace IxdaRex
{

    public delegate void ActivityService(IMaghubProtocolConfiguredArgs args);
}
