/*
 * Unknown comes first, so an uninitialized value reads as Unknown.
 */
namespace Remoting
{
    public enum ConstructType
    {
        Unknown,
        Client,
        Server,
        All
    }
}
