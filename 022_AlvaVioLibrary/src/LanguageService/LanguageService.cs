using System;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace AlvaVio.Library.LanguageService
{
    /// <summary>
    /// Язык интерфейса и локализованные строки по ключу (например "ST.SemanticError.UnknownVar").
    /// Нейтральный язык ресурсов - русский.
    /// </summary>
    public static class LanguageService
    {
        /// <summary>
        /// Строки из LanguageService.resx (имя ресурса по умолчанию: корневое пространство имен и путь к файлу).
        /// </summary>
        private static readonly ResourceManager Strings =
            new ResourceManager("AlvaVio.Library.src.LanguageService.LanguageService", typeof(LanguageService).Assembly);

        private static CultureInfo _currentLanguage;

        public static readonly CultureInfo NeutralCulture = new CultureInfo("ru");

        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Текущий язык; до первой установки - язык интерфейса потока.
        /// </summary>
        public static CultureInfo CurrentLanguage
        {
            get { return _currentLanguage ?? Thread.CurrentThread.CurrentUICulture; }
            set
            {
                _currentLanguage = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                LanguageChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Folder of the localization files, set at the program's start.
        /// </summary>
        public static string LocalizationFolder { get; private set; }

        /// <summary>
        /// Start of the service: where the localization files are, the language (null keeps the
        /// thread's interface language) and a handler of language changes (may be null).
        /// </summary>
        public static void InitLanguageService(string localizationFolder, CultureInfo language, EventHandler languageChanged)
        {
            LocalizationFolder = localizationFolder;
            if (languageChanged != null)
                LanguageChanged += languageChanged;
            if (language != null)
                CurrentLanguage = language;
        }

        public static bool IsDefaultCulture
        {
            get { return CurrentLanguage.TwoLetterISOLanguageName == NeutralCulture.TwoLetterISOLanguageName; }
        }

        public static bool IsEnglishCulture
        {
            get { return CurrentLanguage.TwoLetterISOLanguageName == "en"; }
        }

        /// <summary>
        /// Строка по ключу на текущем языке; неизвестный ключ возвращается как есть.
        /// </summary>
        public static string GetString(string key)
        {
            return Strings.GetString(key, CurrentLanguage) ?? key;
        }
    }
}
