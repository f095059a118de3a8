// Stand-in for MsgPack.Cli (not served by any registry). The program marks its wire classes with this
// attribute beside MessagePack's [Key]; it is decoration only and nothing reads it.
using System;

namespace MsgPack.Serialization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class MessagePackMemberAttribute : Attribute
    {
        public MessagePackMemberAttribute(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
