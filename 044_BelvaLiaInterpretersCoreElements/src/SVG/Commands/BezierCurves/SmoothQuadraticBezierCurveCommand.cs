/*
 * Holds the end points of an SVG smooth quadratic Bézier command, read as X, Y pairs from the
 * comma- or space-separated arguments.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands.BezierCurves
{
    public class SmoothQuadraticBezierCurveCommand : PathSyntaxCommand
    {
        public SmoothQuadraticBezierCurveCommand(CommandType type)
            : base(type)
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
                return PathCommand.T;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // With an odd number of values, the last one is left unread.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement px = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] };
                PathSyntaxCommandElement py = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 1] };

                this.Elements.Add(px);
                this.Elements.Add(py);
            }
        }
    }
}
