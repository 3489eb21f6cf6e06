/*
 * Holds the x targets of an SVG horizontal line command, one per value. Each is typed X, so
 * normalization scales it by the width ratio.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class HorizontalLineCommand : PathSyntaxCommand
    {
        public HorizontalLineCommand(CommandType type)
            : base(type)
        {

        }

        protected override string Pattern
        {
            get
            {
                return " {0} ";
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.H;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Because ArgsCount is 1, the bound is the full length and every value is kept.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                this.Elements.Add(new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] });
            }
        }
    }
}
