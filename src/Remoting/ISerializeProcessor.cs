/*
 * Callback told of each serialization phase change, together with a version number.
 */
namespace Remoting
{
    public interface ISerializeProcessor
    {
        void SerializePhaseChange(int version, SerializePhase phase);
    }
}
