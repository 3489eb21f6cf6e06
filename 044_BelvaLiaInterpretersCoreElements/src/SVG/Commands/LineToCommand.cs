/*
 * Holds the points of an SVG line-to command, read as X, Y pairs from arguments separated by
 * commas or spaces. Several pairs in one argument string become repeated groups printed after a
 * single command letter.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class LineToCommand : PathSyntaxCommand
    {
        public LineToCommand(CommandType type) : base(type)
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
                return PathCommand.L;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Example: "10,20 30" yields one pair (10, 20), and the unpaired 30 is dropped.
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
