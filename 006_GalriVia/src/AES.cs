/*
 * Encrypts a string with Rijndael in ECB mode with PKCS7 padding and returns Base64, and Decrypt
 * reverses that. Both methods build the cipher the same way from the UTF-8 bytes of the key, so
 * the same key string must be given to each.
 */
using System;
using System.Text;
using System.Security.Principal;

namespace GalriVia
{
    public class AES
    {

        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            var rDel = new System.Security.Cryptography.RijndaelManaged();
            // The UTF-8 key must come to 16, 24 or 32 bytes, or setting Key throws.
            rDel.Key = keyArray;
            // ECB uses no IV, so equal plaintexts under one key give equal output; a 5-byte input
            // pads to one 16-byte block, which is 24 Base64 characters.
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt, string key)
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            // Throws if the text is not valid Base64; a wrong key usually fails later, in the
            // padding check inside TransformFinalBlock.
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

            var rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }
    }
}
