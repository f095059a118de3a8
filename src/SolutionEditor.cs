/*
 * Attribute that tags a target with a message root type and a one-byte message subtype.
 */
using System;

namespace IxdaRex
{
    public class SolutionEditor : Attribute
    {
        public readonly MagHubShared.MagHubMessageRootType MessageType;
        public readonly byte MessageSubType;

        public SolutionEditor(MagHubShared.MagHubMessageRootType wrapperCount, byte addressAvailable)
        {
            MessageType = wrapperCount;
            MessageSubType = addressAvailable;
        }
    }
}
