/*
 * Base class for one SVG path command letter and its arguments. A subclass supplies the letter and
 * a Pattern with one numbered placeholder per argument, and ArgsCount is the number of digits in
 * that Pattern. Parse fills Elements in Pattern order, and Normalize rescales them in place.
 * GetStringRepresentation prints the letter followed by the Pattern once for each group of
 * ArgsCount elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BelvaLia.Interpreters.Core.Elements.SVG
{
    public abstract class PathSyntaxCommand
    {
        /// <summary>
        /// These are the letters ParseInputString treats as the start of a command. The factory
        /// returns null for F and f.
        /// </summary>
        public static string[] Commands = new string[] { "F", "M", "L", "H", "V", "C", "Q", "S", "T", "A", "Z", "f", "m", "l", "h", "v", "c", "q", "s", "t", "a", "z" };
        private int argsCount = 0;

        public PathSyntaxCommand(CommandType type)
        {
            Elements = new List<PathSyntaxCommandElement>();
            this.Type = type;
        }

        protected abstract string Pattern { get; }

        public virtual int ArgsCount
        {
            get
            {
                // Zero also means "not yet computed", so a Pattern with no placeholders is
                // recounted on every call. Counting digits works only while each placeholder is a
                // single digit, since {10} would count as two.
                if (this.argsCount == 0)
                {
                    this.argsCount = Pattern.Count(x => char.IsDigit(x));
                }
                return this.argsCount;
            }
        }

        public abstract PathCommand Command { get; }

        public CommandType Type { get; private set; }

        public IList<PathSyntaxCommandElement> Elements { get; protected set; }

        public abstract void Parse(string args);

        public void Normalize(double width, double height, double maxWidthElement, double maxHeightElement)
        {
            foreach (var item in Elements)
            {
                if (item.Type == PathSyntaxCommandElementType.Width || item.Type == PathSyntaxCommandElementType.X)
                {
                    // Example: width 100, maxWidthElement 50 and the value -25 give -50.00.
                    // Setting elements are left as they are.
                    item.Value = (width * Convert.ToDouble(item.Value, CultureInfo.InvariantCulture) / maxWidthElement).ToString("0.00", CultureInfo.InvariantCulture);
                }
                else if (item.Type == PathSyntaxCommandElementType.Height || item.Type == PathSyntaxCommandElementType.Y)
                {
                    item.Value = (height * Convert.ToDouble(item.Value, CultureInfo.InvariantCulture) / maxHeightElement).ToString("0.00", CultureInfo.InvariantCulture);
                }
            }
        }

        public string GetStringRepresentation()
        {
            var commandString = GetCommandString();

            if (ArgsCount > 0)
            {
                if (Elements.Count % ArgsCount != 0)
                {
                    // With ArgsCount 2 and 5 elements this throws. With 4 elements it prints two
                    // groups, for example L followed by " 1,2 " and " 3,4 ".
                    throw new ApplicationException("Invalid args count for repeating comand.");
                }
                var count = Elements.Count / ArgsCount;

                for (int i = 0; i < count; i++)
                {
                    var parameters = Elements.Skip(i * ArgsCount).Take(ArgsCount).Select(x => x.Value).ToArray();

                    commandString = string.Join(" ", commandString, string.Format(Pattern, parameters));
                }
            }

            return commandString;
        }

        protected string GetCommandString()
        {
            switch (this.Type)
            {
                case CommandType.Absolute:
                    // The enum name gives the upper-case letter for absolute commands, and
                    // lowering it gives the letter for relative ones.
                    return this.Command.ToString();
                case CommandType.Relative:
                    return this.Command.ToString().ToLowerInvariant();
                default:
                    return string.Empty;
            }
        }
    }
}
