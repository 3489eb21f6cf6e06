using System;
using System.IO;
using System.Text;
using TranslatorST;
using TranslatorST.Parser;

namespace STTranslate
{
    /// <summary>
    /// Пример использования транслятора: читает файл ST, проверяет его и печатает код Lua или JS.
    /// Запуск: STTranslate.exe файл.st [lua|js]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: STTranslate <file.st> [lua|js]");
                return 2;
            }
            var target = args.Length > 1 ? args[1].ToLowerInvariant() : "lua";
            var settings = target == "js" ? STtoJS.JSSettings.GetTranslationSettings : STtoLua.LuaSettings.GetTranslationSettings;
            Console.OutputEncoding = new UTF8Encoding(false);

            lock (BaseParser.ParserSyncObject)
            {
                Settings.GetTranslationSettings = settings;
                var parser = new BaseParser(File.ReadAllText(args[0]));
                parser.Parse();
                parser.CheckDeclare();
                if (parser.ParserErrors.Count > 0)
                {
                    foreach (var error in parser.ParserErrors)
                        Console.Error.WriteLine("{0} {1} {2}", error.Region, error.ErrorMessage, error.GetSTCode);
                    return 1;
                }

                try
                {
                    // Для JS результат - JSTask, его ToString() возвращает текст скрипта.
                    Console.WriteLine(parser.ParserState.Translate(settings.CreateCodeGenerator()));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    return 1;
                }
            }
            return 0;
        }
    }
}
