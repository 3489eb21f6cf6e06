/*
 * Supplies the key LocationHelper passes to StringCipher.Decrypt when reading encrypted settings
 * files.
 */
namespace SoltaRio.Shared.WithWixSetupLibrary
{
    public class CryptoConsts
    {
        public const string Key = "<crypto-key>";
    }
}
