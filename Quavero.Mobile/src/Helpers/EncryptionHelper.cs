using System;
using PCLCrypto;

namespace Quavero.Mobile.Helpers
{
    public static class EncryptionHelper
    {
        public static string ComputeHash(
        byte[] data)
        {
            string base64;

            // The MD5 digest is 16 bytes, which becomes a 24-character Base64 string.
            var alg = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(HashAlgorithm.Md5);
            byte[] hash = alg.HashData(data);
            base64 = Convert.ToBase64String(hash);

            return base64;
        }

    }
}
