using System;
using System.Security.Cryptography;
using System.Text;

namespace SelreFen.Security
{
    /// <summary>
    /// HMAC-based one-time codes in the manner of RFC 4226: HMAC-SHA1 over the moving factor, keyed
    /// with the secret, dynamically truncated to 31 bits and cut to the number of decimal digits.
    /// Both texts are taken as UTF-8 bytes.
    /// </summary>
    public static class HOTPAlgorithm
    {
        public static int GenerateOTPCode(string movingFactor, string secret, int digits)
        {
            byte[] hash;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret ?? string.Empty)))
            {
                hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(movingFactor ?? string.Empty));
            }
            int offset = hash[hash.Length - 1] & 0x0F;
            int binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return binary % (int)Math.Pow(10, digits);
        }
    }
}
