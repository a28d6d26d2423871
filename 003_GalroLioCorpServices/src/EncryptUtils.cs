/*
 * Encrypts a string with DES and returns the ciphertext as Base64.
 */
using System.IO;
using System.Security.Cryptography;

namespace GalroLio.CorpServices
{
    public class EncryptUtils
    {
        public static string EncryptData(string data)
        {
            byte[] bytes;
            using (var cryptoProvider = new DESCryptoServiceProvider())
            {
                cryptoProvider.Key = new byte[] { 0x38, 0x68, 0x35, 0x14, 0x56, 0x39, 0x0C, 0x08 };
                cryptoProvider.IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                using (var stream = new MemoryStream())
                {
                    // The writer and the CryptoStream must be disposed before ToArray so the final
                    // padded block is flushed into the MemoryStream. WriteLine also appends a line
                    // terminator to the text before it is encrypted.
                    using (var crypto = new CryptoStream(stream, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write))
                    using (var writer = new StreamWriter(crypto))
                        writer.WriteLine(data);
                    bytes = stream.ToArray();
                }
            }
            return System.Convert.ToBase64String(bytes);
        }
    }
}
