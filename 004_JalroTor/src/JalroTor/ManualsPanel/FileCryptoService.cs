using System;
using System.IO;
using System.Security.Cryptography;
using Aldavo.Common;

namespace JalroTor.ManualsPanel
{
    /// <summary>
    /// Keeps files encrypted on disc (AES). The key is derived from the application name
    /// with a salt stored, together with the IV, at the start of each encrypted file.
    /// </summary>
    public class FileCryptoService
    {
        private const int SaltLength = 16;
        private const int KeyLength = 32;
        private const int KeyIterations = 1000;

        /// <summary>
        /// Encrypts a file into another file.
        /// </summary>
        /// <param name="sourceFileName">Plain file</param>
        /// <param name="targetFileName">Encrypted file to write</param>
        public void Encrypt(string sourceFileName, string targetFileName)
        {
            byte[] salt = new byte[SaltLength];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(salt);
                aes.GenerateIV();

                using (FileStream target = new FileStream(targetFileName, FileMode.Create, FileAccess.Write))
                {
                    target.Write(salt, 0, salt.Length);
                    target.Write(aes.IV, 0, aes.IV.Length);

                    using (CryptoStream crypto = new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    using (FileStream source = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
                    {
                        source.CopyTo(crypto);
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts a file written by Encrypt into another file. Nothing is written when there is no encrypted file.
        /// </summary>
        /// <param name="sourceFileName">Encrypted file</param>
        /// <param name="targetFileName">Plain file to write</param>
        public void Decrypt(string sourceFileName, string targetFileName)
        {
            if (!File.Exists(sourceFileName))
            {
                return;
            }

            using (FileStream source = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
            using (Aes aes = Aes.Create())
            {
                byte[] salt = new byte[SaltLength];
                byte[] iv = new byte[aes.BlockSize / 8];
                source.Read(salt, 0, salt.Length);
                source.Read(iv, 0, iv.Length);

                aes.Key = DeriveKey(salt);
                aes.IV = iv;

                using (CryptoStream crypto = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (FileStream target = new FileStream(targetFileName, FileMode.Create, FileAccess.Write))
                {
                    crypto.CopyTo(target);
                }
            }
        }

        /// <summary>
        /// Returns the file name without its extension.
        /// </summary>
        /// <param name="fileName">File name</param>
        public string RemoveFileExtension(string fileName)
        {
            return Path.ChangeExtension(fileName, null);
        }

        private byte[] DeriveKey(byte[] salt)
        {
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(AldavoConsts.ApplicationName, salt, KeyIterations))
            {
                return deriveBytes.GetBytes(KeyLength);
            }
        }
    }
}
