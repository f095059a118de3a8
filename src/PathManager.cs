/*
 * Value struct of public byte fields and an IntPtr field; assigning it copies every field.
 */
using Microsoft.Win32;
using System;

namespace IxdaRex
{
    internal struct PathManager
    {
        public byte keywordsList;
        public byte pathHandle;
        public byte userData;
        public byte versionLength;
        public IntPtr ql;
    }
}
