/*
 * Decrypts the SQL credentials of the engineer file: Base64 of the UTF-8 text encrypted with
 * AES-128, CBC, PKCS7 padding, under the key and IV below.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
    /// <summary>
    /// The credentials cipher shared with the tool that writes configurator.xml.
    /// </summary>
    public class Encryption
    {
        private static readonly byte[] Key =
        {
            0xcc, 0xc2, 0x73, 0x4b, 0xc6, 0x44, 0x2e, 0x3c, 0xd8, 0x43, 0x40, 0x68, 0xdf, 0x96, 0xc2, 0xf4
        };

        private static readonly byte[] IV =
        {
            0xf1, 0x3a, 0x6c, 0x5f, 0xed, 0xbd, 0xd8, 0x31, 0x5d, 0x06, 0x9c, 0xea, 0x36, 0x62, 0x4b, 0x5f
        };

        /// <summary>
        /// Gives the plain text of an encrypted value.
        /// </summary>
        /// <param name="value">Base64 of the encrypted bytes.</param>
        /// <returns></returns>
        public static string Decrypt(string value)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                byte[] cipher = Convert.FromBase64String(value);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
