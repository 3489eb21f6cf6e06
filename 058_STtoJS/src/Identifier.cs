/*
 * Adds 100 to any hash below 100 and returns other hashes unchanged, so 5 becomes 105 and 250
 * stays 250.
 */
namespace STtoJS
{
    public static class Identifier
    {
        public const string IdentifierMark = "_";

        private const int FirstExtendedHash = 100;
        
        public static int GetExtendedHash(int hash)
        {
            if (hash >= FirstExtendedHash) return hash;
            else return FirstExtendedHash + hash;
        }
    }
}
