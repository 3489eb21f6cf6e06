/*
 * Holds the points of an SVG move-to command as X, Y pairs. Extra pairs in the same argument
 * string are kept as repeated groups and printed after one command letter.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class MoveToCommand : PathSyntaxCommand
    {
        public MoveToCommand(CommandType type) : base(type)
        {
            
        }

        protected override string Pattern
        {
            get
            {
                return " {0},{1} ";
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.M;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Example: " 0,0 5,5 " gives two groups, while " 0,0 5" keeps only 0,0 because the
            // lone 5 fills no pair.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement x = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] };
                PathSyntaxCommandElement y = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 1] };

                this.Elements.Add(x);
                this.Elements.Add(y);
            }
        }
    }
}
