/*
 * Holds the arguments of an SVG elliptical arc command. The Pattern has seven placeholders, so
 * ArgsCount is 7 and Parse reads the comma- or space-separated values in groups of seven. Each
 * group holds two radii typed Width and Height, then three values typed Setting that scaling
 * leaves alone, then an end point typed X and Y.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class ArcCommand : PathSyntaxCommand
    {
        public ArcCommand(CommandType type)
            : base(type)
        {

        }

        protected override string Pattern
        {
            get
            {
                return " {0},{1} {2} {3} {4} {5},{6} ";
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.A;
            }
        }

        public override void Parse(string args)
        {
            var parameters = args.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            // The bound drops any trailing partial group. With 9 values the loop runs only for i =
            // 0, because 7 is not below 9 - 6 = 3, so the last two values are ignored.
            for (int i = 0; i < parameters.Length - (ArgsCount - 1); i += ArgsCount)
            {
                PathSyntaxCommandElement rx = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Width, Value = parameters[i] };
                PathSyntaxCommandElement ry = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Height, Value = parameters[i + 1] };
                PathSyntaxCommandElement x_axis = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Setting, Value = parameters[i + 2] };
                PathSyntaxCommandElement la = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Setting, Value = parameters[i + 3] };
                PathSyntaxCommandElement sw = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Setting, Value = parameters[i + 4] };
                PathSyntaxCommandElement x = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.X, Value = parameters[i + 5] };
                PathSyntaxCommandElement y = new PathSyntaxCommandElement() { Type = PathSyntaxCommandElementType.Y, Value = parameters[i + 6] };

                this.Elements.Add(rx);
                this.Elements.Add(ry);
                this.Elements.Add(x_axis);
                this.Elements.Add(la);
                this.Elements.Add(sw);
                this.Elements.Add(x);
                this.Elements.Add(y);
            }
        }
    }
}
