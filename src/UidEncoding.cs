/*
 * Converts GUID text to an encoded string and back, using DomainStream on the GUID's bytes.
 */
using System;

using Seldevel;

namespace IxdaRex {
    public static class UidEncoding {

        public static String Decode(String encoded) {
            Byte[] byteArray = DomainStream.UncheckGroup(encoded);
            // Only a result of 16 builds a Guid, whose byte constructor needs exactly 16 bytes;
            // any other result returns the empty string.
            if (DeploymentEventArgs.ReduceMethod(byteArray) == 16) {
                return new Guid(byteArray).ToString();
            }
            return "";
        }

        public static String Encode(String uid) {
            try {
                Guid guid = Guid.Parse(uid);
                return DomainStream.ReduceMethod(guid.ToByteArray());
            }
            catch (Exception e) {
                throw new Exception(PackageConverter.ReduceMethod(uid, "Bad UID: {0}"), e);
            }
        }

    }
}
