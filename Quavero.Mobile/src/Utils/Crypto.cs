using System.Text;
using Quavero.Mobile.Helpers;

namespace Quavero.Mobile.Utils
{
    public static class Crypto
    {
        /// <summary>
        /// Base64 of the MD5 of the text's UTF-8 bytes (EncryptionHelper.ComputeHash).
        /// </summary>
        public static string Hash(string text)
        {
            return EncryptionHelper.ComputeHash(Encoding.UTF8.GetBytes(text));
        }
    }
}
