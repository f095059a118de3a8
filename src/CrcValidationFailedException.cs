using System;

namespace IxdaRex
{
    /// <summary>
    /// A trace file whose checksum does not match the text it must match, or that holds no
    /// checksum (HasSafetyCode false) where one is asked for.
    /// </summary>
    public class CrcValidationFailedException : Exception
    {
        public CrcValidationFailedException(bool hasSafetyCode)
        {
            HasSafetyCode = hasSafetyCode;
        }

        public bool HasSafetyCode { get; }
    }
}
