using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalroLio.CorpServices.Activation
{
    /// <summary>
    /// AES over a key derived from a pass phrase; the result is base64 of salt, IV and cipher text.
    /// </summary>
    public static class StringCipher
    {
        private const int SaltSize = 16;

        public static string Encrypt(string plainText, string passPhrase, bool randomSalt)
        {
            var salt = new byte[SaltSize];
            if (randomSalt)
            {
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(salt);
            }
            using (var key = new Rfc2898DeriveBytes(passPhrase, salt, 1000))
            using (var aes = Aes.Create())
            {
                aes.Key = key.GetBytes(32);
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(salt, 0, salt.Length);
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}
