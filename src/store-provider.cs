/*
 * Callback signature that receives a session id string.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    public delegate void StoreProvider(string sessionID);
}
