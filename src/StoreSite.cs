/*
 * Declares a callback type taking a Jint Engine, a FormDictionary and a NetworkProvider, and
 * returning nothing.
 */
namespace IxdaRex {
    using Jint;


    public delegate void StoreSite(Engine engine, FormDictionary loader, NetworkProvider result);
}
