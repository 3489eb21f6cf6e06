using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TranslatorST.Auxiliary
{
    public class FileStructure
    {
        private readonly Dictionary<int, string> Lines = new Dictionary<int, string>();

        public int LineCount
        {
            get { return Lines.Count; }
        }

        public void Append(string s)
        {
            if (Lines.Count == 0)
                Lines.Add(1, s);
            else
                Lines[Lines.Keys.Max()] += s;
        }

        public void AppendFormat(string format, params object[] args)
        {
            Append(string.Format(format, args));
        }

        public string this[int index]
        {
            get
            {
                if (!Lines.ContainsKey(index))
                {
                    // Reading a missing line stores an empty entry for it, so a plain read raises
                    // LineCount and can raise the maximum line used by Append and ToFile.
                    Lines.Add(index, string.Empty);
                    return string.Empty;
                }
                return Lines[index];
            }
            set
            {
                if (!Lines.ContainsKey(index))
                    Lines.Add(index, value);
                else
                    Lines[index] = value;
            }
        }

        public string ToFile()
        {
            if (Lines.Count == 0) return string.Empty;
            var maxLine = Lines.Keys.Max();
            // Only keys 1 through the maximum are output, so keys of 0 or below are dropped. The
            // array has one slot more than that range and it stays null, so the text ends with one
            // extra empty line. For lines {1:"a", 3:"c"} the result is a, empty, c, and then an
            // empty line, each followed by a newline.
            var textLines = new string[maxLine + 1];
            for (int i = 1; i <= maxLine; ++i)
            {
                textLines[i - 1] = Lines.ContainsKey(i) ? Lines[i] : string.Empty;
            }
            var b = new StringBuilder();
            foreach (var line in textLines)
                b.AppendLine(line);
            
            return b.ToString();
        }

        public void Clear()
        {
            Lines.Clear();
        }
    }
}
