using System;
using System.Security.Cryptography;
using System.Text;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    /// <summary>
    /// Шифрование строк для файлов *.cryptxt (пишет установщик, читают служба, монитор и prompt).
    /// Формат: Base64 от соль(16) + IV(16) + AES-256-CBC(UTF-8 текста); ключ выводится из пароля через PBKDF2.
    /// </summary>
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            var salt = Random(SaltSize);
            var iv = Random(IvSize);
            using (var aes = Create(passPhrase, salt, iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(plainText);
                var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                var all = new byte[SaltSize + IvSize + cipher.Length];
                Buffer.BlockCopy(salt, 0, all, 0, SaltSize);
                Buffer.BlockCopy(iv, 0, all, SaltSize, IvSize);
                Buffer.BlockCopy(cipher, 0, all, SaltSize + IvSize, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        /// <summary>
        /// Неверный пароль или испорченный файл дают CryptographicException/FormatException.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            var all = Convert.FromBase64String(cipherText.Trim());
            if (all.Length < SaltSize + IvSize)
                throw new CryptographicException("Encrypted text is too short");
            var salt = new byte[SaltSize];
            var iv = new byte[IvSize];
            Buffer.BlockCopy(all, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(all, SaltSize, iv, 0, IvSize);
            using (var aes = Create(passPhrase, salt, iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                var plain = decryptor.TransformFinalBlock(all, SaltSize + IvSize, all.Length - SaltSize - IvSize);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes Create(string passPhrase, byte[] salt, byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
                aes.Key = derive.GetBytes(KeySize);
            aes.IV = iv;
            return aes;
        }

        private static byte[] Random(int size)
        {
            var bytes = new byte[size];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }
    }
}
