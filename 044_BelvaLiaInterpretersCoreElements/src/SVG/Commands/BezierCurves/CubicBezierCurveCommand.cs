/*
 * Holds the arguments of an SVG cubic Bézier command. Its Pattern has six placeholders, so Parse
 * reads values in groups of six: two control points and an end point. All of them are typed X and
 * Y, so scaling moves the control points along with the end point.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands.BezierCurves
{
    public class CubicBezierCurveCommand : PathSyntaxCommand
    {
        public CubicBezierCurveCommand(CommandType type) : base(type)
        {
            
        }

        protected override string Pattern
        {
            get
            {
                return " {0},{1} {2},{3} {4},{5} ";
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.C;
            }
        }

        public override void Parse(string args)
        {
            // A null argument string leaves Elements empty, and the command then prints as its
            // letter alone.
            if (args == null)
            {
                return;
            }

            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // A trailing group of fewer than six values is dropped, so 8 values give one group.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement x1 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i] };
                PathSyntaxCommandElement y1 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 1] };
                PathSyntaxCommandElement x2 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i + 2] };
                PathSyntaxCommandElement y2 = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 3] };
                PathSyntaxCommandElement x = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i + 4] };
                PathSyntaxCommandElement y = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 5] };

                this.Elements.Add(x1);
                this.Elements.Add(y1);
                this.Elements.Add(x2);
                this.Elements.Add(y2);
                this.Elements.Add(x);
                this.Elements.Add(y);
            }
        }
    }
}
