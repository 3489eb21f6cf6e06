/*
 * Appends one prop=value entry to a comma-separated metadata string and wraps string values in
 * single quotes.
 */
using TranslatorST.Auxiliary;

namespace TranslatorST
{
  public class TranslatorUtils
  {
    public static string CombineMetadata(string metadata, string prop, object value)
    {
      // For example, ("", "Name", "x") gives Name='x', and then ("Name='x'", "Size", 4) gives
      // Name='x', Size=4.
      string metadataNew = prop + '=' + (value is string ? ("'" + value + "'") : value.ToString());
      return string.IsNullOrEmpty(metadata) ? metadataNew : metadata + ", " + metadataNew;
    }
  }
}
