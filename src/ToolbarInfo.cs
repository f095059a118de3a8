using System;
using System.Security.Cryptography;

namespace IxdaRex
{
    /// <summary>
    /// Signature check of signed data: an RSA signature over the data's SHA-256 hash, checked
    /// against a public key in RSA XML form. No key, a malformed key or a bad signature all fail.
    /// </summary>
    internal static class ToolbarInfo
    {
        /// <summary>
        /// Signs data with a private key in RSA XML form: the base64 RSA signature over the data's
        /// SHA-256 hash, as UpdateMemory checks it.
        /// </summary>
        internal static string UncheckGroup(byte[] data, string privateKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                return Convert.ToBase64String(rsa.SignData(data, CryptoConfig.MapNameToOID("SHA256")));
            }
        }

        internal static bool UpdateMemory(byte[] data, byte[] signature, string publicKey)
        {
            if (string.IsNullOrEmpty(publicKey))
                return false;
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKey);
                    return rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA256"), signature);
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
