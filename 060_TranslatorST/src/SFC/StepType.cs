/*
 * Singleton placeholder type that StepVar reports for a step name found in the variable scope.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace TranslatorST.SFC
{
    public class StepType : DummyType
    {
        public static StepType Instance = new StepType();

        public StepType() : base()
        {
        }
    }
}
