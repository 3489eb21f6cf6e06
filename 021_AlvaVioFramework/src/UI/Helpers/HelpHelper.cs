using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Helpers
{
    /// <summary>
    /// Показ справки: раздел файла справки (chm) открывается программой просмотра справки
    /// </summary>
    public static class HelpHelper
    {
        /// <summary>
        /// Файл справки программы
        /// </summary>
        public const string HelpFile = "app.chm";

        /// <summary>
        /// Открывает справку: chm - ссылка вида "файл.chm::/раздел.htm&gt;окно" (файл - рядом с программой),
        /// иначе первый из topics как раздел файла справки программы
        /// </summary>
        public static void ShowHelp(string chm = null, List<string> topics = null)
        {
            if (string.IsNullOrEmpty(chm))
            {
                var topic = topics?.FirstOrDefault(t => !string.IsNullOrEmpty(t));
                if (topic == null)
                    return;
                chm = HelpFile + "::/" + topic + ".htm";
            }
            try
            {
                Process.Start("hh.exe", Path.Combine(PathUtils.ExecutableDirectory, chm));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }
    }
}
