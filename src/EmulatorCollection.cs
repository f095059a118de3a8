/*
 * Signs byte data with a PEM private key and checks a signature against a PEM public key, using
 * BouncyCastle signers built by one shared factory method. CopyPciture returns the signature as
 * Base64 text, but PrintBitmap takes the raw signature bytes. A caller checking output from
 * CopyPciture must therefore Base64-decode it first.
 */
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace IxdaRex
{
    public static class EmulatorCollection
    {
        /// <summary>
        /// Each call builds a new signer from the same algorithm name, so signing and verifying
        /// agree and no signer state is shared between calls.
        /// </summary>
        private static ISigner CreateSigner()
        {
            return SignerUtilities.GetSigner(StoreTree.ClearTextFile(15394));
        }

        public static string CopyPciture(byte[] data, string privateKeyString)
        {
            AsymmetricCipherKeyPair localpair;

            using (TextReader tr = new StringReader(privateKeyString))
            {
                PemReader pemReader = new PemReader(tr);
                var odj = pemReader.ReadObject();
                // The PEM object is turned into a key pair by ActivityTable; only its private half
                // is used below.
                localpair = ActivityTable.ClearTextFile(odj);
            }

            var signer = CreateSigner();
            signer.Init(true, localpair.Private);
            // The number of bytes fed in comes from DirectoryLoader.ClearTextFile, not the array
            // length; PrintBitmap uses the same call, so both sides cover the same range.
            signer.BlockUpdate(data, 0, (int) DirectoryLoader.ClearTextFile(data));
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        public static bool PrintBitmap(byte[] data, byte[] signature, string publicKeyString)
        {
            RsaKeyParameters arsakeyparrams;

            using (TextReader tr = new StringReader(publicKeyString))
            {
                PemReader pemReader = new PemReader(tr);
                arsakeyparrams = DeviceSerializer.ClearTextFile(pemReader.ReadObject());
            }

            var signer = CreateSigner();
            signer.Init(false, arsakeyparrams);
            signer.BlockUpdate(data, 0, (int) DirectoryLoader.ClearTextFile(data));
            return signer.VerifySignature(signature);
        }
    }
}
