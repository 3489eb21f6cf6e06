using System.Security.Cryptography;
using System.Text;

namespace AlvaVio.Library.Helpers
{
    public static class CryptHlp
    {
        public static class SHA
        {
            /// <summary>
            /// SHA-256 of the text (UTF-8) as lowercase hex.
            /// </summary>
            public static string GenerateHashString(string text)
            {
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                    var result = new StringBuilder(hash.Length * 2);
                    foreach (var b in hash)
                        result.Append(b.ToString("x2"));
                    return result.ToString();
                }
            }
        }
    }
}
