/*
 * Holds the y targets of an SVG vertical line command, one per value. Each is typed Y, so
 * normalization scales it by the height ratio.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class VerticalLineCommand : PathSyntaxCommand
    {
        public VerticalLineCommand(CommandType type)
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
                return PathCommand.V;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // ArgsCount is 1, so the loop keeps every value: "5 10" gives two elements.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                this.Elements.Add(new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i] });
            }
        }
    }
}
