/*
 * Holds the active translation settings in one static slot shared by the whole translator.
 */
using TranslatorST;

namespace TranslatorST
{
  public class Settings
  {
    public static ITranslationSettings GetTranslationSettings { get; set; } 
  }
}
