using System;

namespace IxdaRex
{
    public class TextFileToken : EventArgs
    {
        public string keywordsList;
        public byte[] ada;
        public bool adb;
    }
}
