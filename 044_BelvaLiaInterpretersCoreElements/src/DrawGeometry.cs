/*
 * DrawGeometry is an ISVGCommand holding one settable BorderGeometry string, which stays null
 * until assigned.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class DrawGeometry : ISVGCommand
    {
        public string BorderGeometry { get; set; }
        public DrawGeometry() {

        }
    }
}
