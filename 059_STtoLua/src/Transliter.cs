using System.Linq;

namespace STtoLua
{
    /// <summary>
    /// Имена в генерируемом коде Lua. Идентификатор пользователя получает префикс '_', чтобы не совпасть
    /// с ключевыми словами Lua и именами исполнительной системы; поля стандартных блоков и блоков тревог
    /// объявлены без префикса, и при обращении к ним он отбрасывается (OutputVarSaver).
    /// </summary>
    public static class Transliter
    {
        /// <summary>
        /// Идентификатор Lua с префиксом: "_" + транслитерированное имя.
        /// </summary>
        public static string Translite(string name)
        {
            return name == null ? null : "_" + TransliteChars(name);
        }

        /// <summary>
        /// Транслитерированное имя без префикса.
        /// </summary>
        public static string TransliteChars(string name)
        {
            return AlvaVio.Library.LanguageService.Transliter.Translite(name);
        }

        /// <summary>
        /// Путь к полю "a.b": каждый сегмент как Translite.
        /// </summary>
        public static string TransliteString(string path)
        {
            return path == null ? null : string.Join(".", path.Split('.').Select(Translite));
        }
    }
}
