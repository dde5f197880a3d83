// Stand-in for Paytm's checksum library: verifies a response's CHECKSUMHASH.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Paytm
{
    public static class Checksum
    {
        public static bool verifySignature(Dictionary<string, string> parameters, string key, string checksum)
        {
            byte[] bytCipher = Convert.FromBase64String(checksum);
            string strHash;
            using (Aes objAes = Aes.Create())
            {
                objAes.Key = Encoding.UTF8.GetBytes(key);
                objAes.IV = Encoding.UTF8.GetBytes("@@@@&&&&####$$$$");
                strHash = Encoding.UTF8.GetString(objAes.CreateDecryptor().TransformFinalBlock(bytCipher, 0, bytCipher.Length));
            }
            string strSalt = strHash.Substring(strHash.Length - 4);
            string strParams = string.Join("|", parameters.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value));
            using (SHA256 objSha = SHA256.Create())
            {
                byte[] bytHash = objSha.ComputeHash(Encoding.UTF8.GetBytes(strParams + "|" + strSalt));
                return string.Concat(bytHash.Select(b => b.ToString("x2"))) + strSalt == strHash;
            }
        }
    }
}
