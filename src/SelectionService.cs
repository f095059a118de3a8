/*
 * Unsafe struct that mixes raw pointers with integers; its pointer fields are usable only in
 * unsafe code.
 */
using System;

namespace IxdaRex
{
    public unsafe struct SelectionService
    {
        public unsafe void* keywordsList;
        public uint alg;
        public unsafe FileEditor* alh;
        public int ali;
        public IntPtr alj;
        public int pathHandle;
        public int userData;
    }
}
