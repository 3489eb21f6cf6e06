/*
 * Holds the arguments of an SVG quadratic Bézier command in groups of four values: one control
 * point and one end point. Each is typed X then Y, so path normalization scales both.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands.BezierCurves
{
    public class QuadraticBezierCurveCommand : PathSyntaxCommand
    {
        public QuadraticBezierCurveCommand(CommandType type) : base(type)
        {
            
        }

        protected override string Pattern
        {
            get
            {
                return " {0},{1} {2},{3} ";
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.Q;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Values beyond the last full group of four are ignored, so 6 values give one group.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement x1 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] };
                PathSyntaxCommandElement y1 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 1] };
                PathSyntaxCommandElement x = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i + 2] };
                PathSyntaxCommandElement y = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 3] };

                this.Elements.Add(x1);
                this.Elements.Add(y1);
                this.Elements.Add(x);
                this.Elements.Add(y);
            }
        }
    }
}
