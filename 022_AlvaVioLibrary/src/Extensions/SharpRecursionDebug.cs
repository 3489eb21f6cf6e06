/*
 * Scoped indentation for debug output. Constructing an IndentDebug writes a BEGIN line and raises
 * the shared LevelCounter; disposing lowers it and writes END, so nested using blocks show as
 * nested levels. Every line goes to Debug output prefixed by the current level and one ". " per
 * level, gated on the machine check.
 */
using System;
using System.Text;

namespace AlvaVio.Library.Extensions
{
    public class RecursiveDebug : IndentDebug
    {
        public RecursiveDebug(string name = null) : base(name)
        {

        }
    }

    public abstract class IndentDebug : IDisposable
    {
        internal static object SyncObject = new object();
        internal static int LevelCounter = 0;

        private string _name;

        public IndentDebug(string name = null)
        {
            _name = name;
            if (_name != null)
            {
                WriteLineCurrentLevel($"BEGIN [{_name}]");
            }
            else
            {
                WriteLineCurrentLevel($"BEGIN");
            }
            // BEGIN is written before the increment and END after the decrement, so both sit at
            // the outer level. For example, lev000 frames a first-level body printed at lev001.
            LevelCounter++;
        }

        public void Dispose()
        {
            LevelCounter--;
            if (_name != null)
            {
                WriteLineCurrentLevel($"END [{_name}]");
            }
            else
            {
                WriteLineCurrentLevel($"END");
            }
        }

        public void WriteLine(string line)
        {
            WriteLineCurrentLevel(line);
        }


        public static void WriteLineCurrentLevel(string line)
        {
            lock (SyncObject)
            {
                if (!SharpDebug.IsAndreyPc)
                {
                    return;
                }

                var sb = new StringBuilder();
                sb.Append("#### (lev" + LevelCounter.ToString().PadLeft(3, '0') + ") : ");
                for (int i = 0; i < LevelCounter; i++)
                {
                    sb.Append(". ");
                }

                sb.Append(line);
                System.Diagnostics.Debug.WriteLine(sb.ToString());
            }
        }
    }
}
