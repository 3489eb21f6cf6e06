using System.Windows;

namespace BelvaLia.Interpreters.Core.Elements.SVG
{
    /// <summary>
    /// Absolute = 0 and Relative = 1 through implicit numbering.
    /// </summary>
    public enum CommandType
    {
        Absolute,
        Relative
    }

    /// <summary>
    /// F comes first, so M is 1 and Z is 10; inserting a member shifts every value after it.
    /// </summary>
    public enum PathCommand
    {
        F,
        M, //MoveTo
        L,     //LineTo	
        H,     //horizontal
        V,     //vertical
        C,     //curveto
        Q,     //Q curveto
        S,     //smothcurveto
        T,     //Tcommand curveto
        A,     //ellipticalarc
        Z      // closepath
    }
}
