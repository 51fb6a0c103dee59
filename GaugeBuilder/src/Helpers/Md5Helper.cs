using System.Security.Cryptography;
using System.Text;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Helper for turning a string into an uppercase hex MD5 digest.
    /// </summary>
    public static class Md5Helper
    {
        public static string CalculateMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = MD5.Create();
            // Only ASCII bytes are hashed, so characters outside ASCII all map to the same byte
            // and strings that differ only there give the same hash.
            byte[] inputBytes = ASCIIEncoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "X2" pads each byte to two uppercase hex digits, so the 16-byte digest always
                // yields 32 characters.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
