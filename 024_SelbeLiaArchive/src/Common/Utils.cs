/*
 * Splits a script into batches at lines that are exactly "go" or "--go", rejoining each batch's
 * lines with "\n".
 */
namespace SelbeLia.Archive.Common
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class Utils
    {
        public static List<string> ParseScript(string script)
        {
            StringBuilder batch = new StringBuilder();
            // Empty lines are dropped, so "a\ngo\nb" yields batches "a\n" and "b\n".
            string[] strArray = script.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<string> scripts = new List<string>();
            foreach (string str in strArray)
            {
                // The match is exact, so "GO" or "go " stays inside a batch.
                if ((str == "go") || (str == "--go"))
                {
                    AddScriptIfNeed(batch, scripts);
                    batch = new StringBuilder();
                }
                else
                {
                    batch.Append(str + "\n");
                }
            }
            // Flushes the last batch, which needs no closing go.
            AddScriptIfNeed(batch, scripts);
            return scripts;
        }

        private static void AddScriptIfNeed(StringBuilder currBatch, List<string> scripts)
        {
            string str = currBatch.ToString();
            // An empty builder, as after a leading go or two go lines in a row, adds nothing.
            if ((str.Length > 0) && (str.Replace(" ", string.Empty) != string.Empty))
            {
                scripts.Add(str);
            }
        }
    }
}
