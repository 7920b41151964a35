/*
 * Computes a SHA-1 digest of a string's UTF-8 bytes and returns it as lowercase hexadecimal text.
 */
using System.Security.Cryptography;
using System.Text;

namespace SolmeZa.Helpers
{
    public static class SHA1Util
    {
        public static string SHA1HashStringForUTF8String(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);

            var sha1 = SHA1.Create();
            var hashBytes = sha1.ComputeHash(bytes);

            return HexStringFromBytes(hashBytes);
        }

        public static string HexStringFromBytes(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                // The x2 format writes two lowercase hex digits per byte, so the 20-byte SHA-1
                // digest becomes a 40-character string.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
