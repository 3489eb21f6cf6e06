/*
 * Launches the HMI by running RunHmiP.bat with an instance count and the work folder from the app
 * config, after printing that folder to the console.
 */
namespace SolreVel.Prompt
{
    using System;
    using System.Diagnostics;

    public class RunHmiHelper
    {
        public static void Start(string instanceCount = "0")
        {
            var settings = ConfigHelper.ReadAppConfig();
            Console.WriteLine(@"-----------");
            Console.WriteLine(@"Это аварийный запуск hmi");
            Console.WriteLine(@"Обратитесь к разработчику если нет подключения к сервису");
            Console.WriteLine(@"В качестве отчета об ошибках можно послать архив следующей папки:");
            Console.WriteLine(@"");
            Console.WriteLine(settings.WorkFolder);
            Console.WriteLine(@"-----------");

            string args;
            int parsedCount;
            // Both "0" and any text that is not an integer give 0; "3" with work folder C:\Work
            // gives the arguments 3 "C:\Work", where the quotes keep a folder with spaces as one
            // argument.
            if (instanceCount == "0" || !int.TryParse(instanceCount, out parsedCount))
            {
                args = @"0 """ + settings.WorkFolder + @"""";
            }
            else
            {
                args = parsedCount + @" """ + settings.WorkFolder + @"""";
            }

            Process.Start("RunHmiP.bat", args);
        }
    }
}
