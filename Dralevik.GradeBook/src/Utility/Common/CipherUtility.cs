using System;
using System.IO;
using System.Security.Cryptography;

namespace Dralevik.GradeBook.Utility.Common
{
    public static class CipherUtility
    {
        /// <summary>
        /// returns Encrypted input text
        /// </summary>
        /// <returns>The encrypt.</returns>
        /// <param name="inputText">Input text.</param>
        public static string Encrypt(string inputText)
        {
            // Text becomes UTF-16 bytes, two per character, and Decrypt must decode with the same
            // encoding. A null input throws here, because Encrypt has no catch.
            byte[] bytesBuff = System.Text.Encoding.Unicode.GetBytes(inputText);
            SymmetricAlgorithm aes = new AesManaged();
            // the hardcoded values used for encryption 
            byte[] key = new byte[33];
            byte[] iv = new byte[17];
            // Sixteen UTF-16 characters give a 32-byte key, which means AES-256. A different
            // length makes CreateEncryptor throw.
            key = System.Text.Encoding.Unicode.GetBytes("ENCRYPTION__KEYS");
            // Eight characters give 16 bytes, the AES block size that the IV must match.
            iv = System.Text.Encoding.Unicode.GetBytes("ENVECTOR");
            using (var encrypt = aes.CreateEncryptor(key, iv))
            using (MemoryStream ms = new MemoryStream())
            using (CryptoStream cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
            {
                // writes the stream 
                cs.Write(bytesBuff, 0, bytesBuff.Length);
                // Writes the last padded block, so a 20-byte input becomes 32 bytes of ciphertext.
                cs.FlushFinalBlock();
                //otherwise the values will not save
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// returns Dencrypted input text
        /// </summary>
        /// <returns>The decrypt.</returns>
        public static string Decrypt(string inputText)
        {
            try
            {
                // available keys used for AES   
                SymmetricAlgorithm aes = new AesManaged();
                byte[] bytesBuff = Convert.FromBase64String(inputText);
                byte[] key = new byte[32];
                byte[] iv = new byte[32];
                // The key and IV must equal those in Encrypt, or the padding check fails.
                key = System.Text.Encoding.Unicode.GetBytes("ENCRYPTION__KEYS");
                iv = System.Text.Encoding.Unicode.GetBytes("ENVECTOR");

                using (var encrypt = aes.CreateDecryptor(key, iv))
                using (MemoryStream ms = new MemoryStream(bytesBuff))
                using (CryptoStream cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Read))
                {  
                    // setting bytes   
                    byte[] ba = new byte[bytesBuff.Length];

                    // Padding makes the ciphertext always longer than the plaintext, so this
                    // buffer is large enough.
                    int bytes = cs.Read(ba, 0, ba.Length);
                    //set as String and returns the value
                    return System.Text.Encoding.Unicode.GetString(ba, 0, bytes);
                }
            }   
            catch (Exception) 
            { 
                // Bad Base64, a wrong key and null input all end here, and look the same as an
                // empty plaintext.
                return string.Empty;  // in the event of error returns an empty string   
            }     
        }
    }
}
