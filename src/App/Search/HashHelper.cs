using System.Security.Cryptography;
using System.Text;

namespace App.Search
{
    /// <summary>
    /// Hashes of UTF-8 text as lower-case hex digits.
    /// </summary>
    static class HashHelper
    {
        /// <summary>
        /// SHA-256, 64 hex digits.
        /// </summary>
        public static string Sha256(string text)
        {
            using (var sha256 = SHA256.Create())
            {
                return ToHex(sha256, text);
            }
        }

        /// <summary>
        /// SHA-512, 128 hex digits.
        /// </summary>
        public static string Sha512(string text)
        {
            using (var sha512 = SHA512.Create())
            {
                return ToHex(sha512, text);
            }
        }

        internal static string ToHex(HashAlgorithm algorithm, string text)
        {
            byte[] hash = algorithm.ComputeHash(Encoding.UTF8.GetBytes(text));
            var builder = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
