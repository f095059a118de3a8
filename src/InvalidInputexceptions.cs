/*
 * An exception type that only passes its message on to Exception.
 */
using System;

namespace IxdaRex
{
    public class InvalidInputexceptions : Exception
    {
        public InvalidInputexceptions(string message) : base(message) { }
    }
}
