/*
 * The four serialization hook points: before and after serializing, and before and after
 * deserializing.
 */
namespace Remoting
{
    public enum SerializePhase
    {
        PreSerialize,
        PostSerialize,
        PreDeserialize,
        PostDeserialize
    }
}
