/*
 * Holds the arguments of an SVG smooth cubic Bézier command in groups of four values: the second
 * control point and the end point, each typed X then Y for scaling.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands.BezierCurves
{
    public class SmoothBezierCurveCommand : PathSyntaxCommand
    {
        public SmoothBezierCurveCommand(CommandType type) : base(type)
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
                return PathCommand.S;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Example: "1,2 3,4 5" splits into five values, which give one group, and the 5 is
            // dropped.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement x2 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] };
                PathSyntaxCommandElement y2 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 1] };
                PathSyntaxCommandElement x = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i + 2] };
                PathSyntaxCommandElement y = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 3] };

                this.Elements.Add(x2);
                this.Elements.Add(y2);
                this.Elements.Add(x);
                this.Elements.Add(y);
            }
        }
    }
}
