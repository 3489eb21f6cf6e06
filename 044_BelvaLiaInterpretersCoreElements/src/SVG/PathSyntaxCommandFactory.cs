/*
 * Maps a one-letter SVG path command to the matching PathSyntaxCommand subclass. The letter's case
 * sets the type: Relative for lower case and Absolute otherwise. Matching itself ignores case,
 * because it compares against the lower-cased PathCommand enum name.
 */
using BelvaLia.Interpreters.Core.Elements.SVG.Commands;
using BelvaLia.Interpreters.Core.Elements.SVG.Commands.BezierCurves;
using System;

namespace BelvaLia.Interpreters.Core.Elements.SVG
{
    public class PathSyntaxCommandFactory
    {
        public static PathSyntaxCommand Create(string command)
        {
            // Longer strings throw, and an empty string fails at command[0] with an index error.
            if (command.Length > 1)
            {
                throw new ApplicationException("Command must be 1 character length");
            }

            // Any character that is not lower case counts as Absolute, including digits and
            // symbols, though such input matches no command.
            CommandType type = char.IsLower(command[0]) ? CommandType.Relative : CommandType.Absolute;

            if (Compare(command, PathCommand.V))
            {
                return new VerticalLineCommand(type);
            }
            else if (Compare(command, PathCommand.H))
            {
                return new HorizontalLineCommand(type);
            }
            else if (Compare(command, PathCommand.A))
            {
                return new ArcCommand(type);
            }
            else if (Compare(command, PathCommand.M))
            {
                return new MoveToCommand(type);
            }
            else if (Compare(command, PathCommand.L))
            {
                return new LineToCommand(type);
            }
            else if (Compare(command, PathCommand.C))
            {
                return new CubicBezierCurveCommand(type);
            }
            else if (Compare(command, PathCommand.S))
            {
                return new SmoothBezierCurveCommand(type);
            }
            else if (Compare(command, PathCommand.Q))
            {
                return new QuadraticBezierCurveCommand(type);
            }
            else if (Compare(command, PathCommand.T))
            {
                return new SmoothQuadraticBezierCurveCommand(type);
            }
            else if (Compare(command, PathCommand.Z))
            {
                return new ClosePathCommand(type);
            }
            // Unmatched letters, including F, give null.
            return null;
        }

        private static bool Compare(string command, PathCommand commandType)
        {
            return command.ToLowerInvariant() == commandType.ToString().ToLowerInvariant();
        }
    }
}
