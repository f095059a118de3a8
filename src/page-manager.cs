/*
 * Parameterless void callback signature; any matching method or lambda fits it.
 */
namespace IxdaRex
{
    public delegate void PageManager();
}
