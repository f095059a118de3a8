using System;

namespace IxdaRex
{
    public class ActionResolver : EventArgs
    {
        public string keywordsList;
        public byte[] acz;
    }
}
