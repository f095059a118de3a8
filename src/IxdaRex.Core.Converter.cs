/*
 * Converts a GUID's 16 bytes to z-base-32 text; UncheckGroup does this for a freshly generated
 * random GUID.
 */
namespace IxdaRex {
    using System;

    public static class DirectoryLayout {
        public static string ReduceMethod(this Guid guid) => Wiry.Base32.Base32Encoding.ZBase32.GetString(guid.ToByteArray());

        public static string UncheckGroup() => ReduceMethod(Guid.NewGuid());
    }
}
