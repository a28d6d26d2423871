using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalroLio.Common
{
    public interface IEncryptionGate
    {
        /// <summary>Switches decryption of incoming data on or off.</summary>
        void SetDecryption(bool enabled);
    }

    /// <summary>
    /// AES session keys of the relay's clients: AddKey stores a key and gives its slot (the session's
    /// rank), Encrypt encrypts for that client, Decrypt decrypts incoming data with the latest key
    /// while the gate is on. Data is IV (16 bytes) then AES-CBC ciphertext.
    /// </summary>
    public class SioChannelCipher : IEncryptionGate
    {
        private readonly List<byte[]> keys = new List<byte[]>();
        private bool decrypting;

        public void Reset()
        {
            lock (keys) { keys.Clear(); decrypting = false; }
        }

        void IEncryptionGate.SetDecryption(bool enabled) => decrypting = enabled;

        public int AddKey(byte[] key, int unused)
        {
            lock (keys) { keys.Add(key); return keys.Count - 1; }
        }

        public byte[] Decrypt(byte[] data)
        {
            byte[] key;
            lock (keys) key = decrypting && keys.Count > 0 ? keys[keys.Count - 1] : null;
            if (key == null)
                return data;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, Slice(data, 0, 16)))
                return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
        }

        public byte[] Encrypt(byte[] data, int rank)
        {
            byte[] key;
            lock (keys) key = keys[rank];
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, aes.IV))
            {
                byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                var result = new byte[16 + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, 16);
                Buffer.BlockCopy(cipher, 0, result, 16, cipher.Length);
                return result;
            }
        }

        private static byte[] Slice(byte[] data, int offset, int count)
        {
            var part = new byte[count];
            Buffer.BlockCopy(data, offset, part, 0, count);
            return part;
        }
    }

    /// <summary>
    /// The server's RSA key pair (the configuration's, whose public half the user hands to partners):
    /// clients wrap their session key with its public key.
    /// </summary>
    public class CryptoService
    {
        private RSACryptoServiceProvider rsa;

        public void Initialize() => rsa = new RSACryptoServiceProvider();

        public byte[] UnwrapSessionKey(byte[] wrappedKey)
        {
            rsa.FromXmlString(RaConfig.Instance.ServerConfig.RsaKeyPairXml);
            return rsa.Decrypt(wrappedKey, true);
        }
    }

    /// <summary>Time-based one-time codes (RFC 6238, SHA-1, 6 digits, 30 s) against the configured secret.</summary>
    public static class PasswordVerifier
    {
        public static bool VerifyCode(string code, out string error)
        {
            error = null;
            string secret = RaConfig.Instance.ServerConfig.TwoFa.Secret;
            if (string.IsNullOrEmpty(secret))
            {
                error = "No second factor is configured";
                return false;
            }
            long step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
            for (long s = step - 1; s <= step + 1; s++)
                if (Totp(Base32(secret), s) == code)
                    return true;
            return false;
        }

        private static string Totp(byte[] key, long step)
        {
            byte[] counter = BitConverter.GetBytes(step);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(counter);
            using (var hmac = new HMACSHA1(key))
            {
                byte[] hash = hmac.ComputeHash(counter);
                int offset = hash[hash.Length - 1] & 0xF;
                int value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
                return (value % 1000000).ToString("D6");
            }
        }

        private static byte[] Base32(string text)
        {
            const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var bytes = new MemoryStream();
            int buffer = 0, bits = 0;
            foreach (char c in text.TrimEnd('=').ToUpperInvariant())
            {
                buffer = (buffer << 5) | Alphabet.IndexOf(c);
                bits += 5;
                if (bits >= 8)
                {
                    bytes.WriteByte((byte)(buffer >> (bits - 8)));
                    bits -= 8;
                }
            }
            return bytes.ToArray();
        }
    }

    public static class ErrorText
    {
        public static string ToText(RaUaErrorCode code) => code.ToString();
    }
}
