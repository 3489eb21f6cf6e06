/*
 * Represents the SVG close-path command. Its Pattern is empty, so ArgsCount is 0, Parse ignores
 * any argument text including null, and the command prints as its letter alone.
 */
namespace BelvaLia.Interpreters.Core.Elements.SVG.Commands
{
    public class ClosePathCommand : PathSyntaxCommand
    {
        public ClosePathCommand(CommandType type)
            : base(type)
        {

        }

        protected override string Pattern
        {
            get
            {
                return string.Empty;
            }
        }

        public override PathCommand Command
        {
            get
            {
                return PathCommand.Z;
            }
        }

        public override void Parse(string args)
        {

        }
    }
}
