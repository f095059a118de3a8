/*
 * Attribute that marks a message class with its root message type and a one-byte subtype, both
 * fixed at construction.
 */
using System;

namespace IxdaRex
{
    public class TextFileInfo : Attribute
    {
        public readonly MagHubShared.MagHubMessageRootType MessageType;
        public readonly Byte MessageSubType;

        public TextFileInfo(MagHubShared.MagHubMessageRootType messageType, Byte messageSubType)
        {
            MessageType = messageType;
            MessageSubType = messageSubType;
        }
    }
}
