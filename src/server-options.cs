/*
 * Callback signature for a session persistence update, given its arguments object.
 */
namespace IxdaRex
{
    public delegate void ServerOptions(Seldevel.Persistence.ISessionPersistenceUpdateArgs args);
}
