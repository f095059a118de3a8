/*
 * Holds a comparison of a BigInteger against a long, plus a pair of AES helpers: TestDialog
 * encrypts under a key hashed from the given text and puts a fresh IV in front, and FreeView
 * splits that IV off and decrypts, so both calls need the same key text.
 */
using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace IxdaRex
{
    internal sealed class ServerEditor
    {
        internal static bool ReduceMethod(BigInteger keywordsList, long pathHandle)
        {
            return keywordsList > pathHandle;
        }

        /// <summary>
        /// AES encryption under a key derived from the given text; the random IV leads the output.
        /// </summary>
        internal static byte[] TestDialog(byte[] data, string key)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                // SHA-256 always yields 32 bytes, so any key text gives a 256-bit AES key.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                using (var output = new System.IO.MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    // The Aes defaults are CBC mode with PKCS7 padding, so 20 input bytes become
                    // 32 ciphertext bytes after the 16-byte IV, 48 bytes in all.
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        crypto.Write(data, 0, data.Length);
                    // ToArray runs only after the CryptoStream is disposed, which writes the final
                    // padded block, and it still works although that disposal also closed the
                    // MemoryStream.
                    return output.ToArray();
                }
            }
        }

        /// <summary>
        /// Reverses TestDialog; null when the data is too short to hold an IV.
        /// </summary>
        internal static byte[] FreeView(byte[] data, string key)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                int ivLength = aes.BlockSize / 8;
                // With a 128-bit block the IV takes 16 bytes, so a 16-byte input holds no
                // ciphertext; TestDialog never produces fewer than 32 bytes.
                if (data.Length <= ivLength)
                    return null;
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                byte[] iv = new byte[ivLength];
                Array.Copy(data, iv, ivLength);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
            }
        }
    }
}
