/*
 * Turns one named input parameter of a call into generated text in three forms: a cast argument, a
 * raw reference, or a write-back from the temp variable named by GetTempVar.
 */
using System;
using STtoJS.StatementTranslators;
using TranslatorST;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
using TranslatorST.Variables;
using AlvaVio.Library.LanguageService;

namespace STtoJS.ExpressionTranslators
{
    public class InputParameterTranslator: IParameterTranslator
    {
        readonly InputParameter _inputParameter;
        public InputParameterTranslator(InputParameter inputParameter)
        {
            _inputParameter = inputParameter;
        }
        public string AsFuncArgument()
        {
            return _inputParameter.Parameter.Type.TypePrinter.CastExpression(_inputParameter.Expression);
        }

        public string AsRefArgument()
        {
            return _inputParameter.Expression.ExpressionTranslator.Translate();
        }

        public string AsOutputExpression()
        {
            // A write-back needs an assignable target, so any non-variable expression raises
            // MyBags.
            if (!(_inputParameter.Expression is IVariable))
                throw new MyBags("InputFuncParameterTranslator.AsOutputExpression()");
            return AssigmentTranslator.SimpleAssign((IVariable)_inputParameter.Expression,
                GetTempVar);
        }

        /// <summary>
        /// Computed on every access from CurTempVar, so the slot read and the write-back use the
        /// same name only while the current temp var is unchanged.
        /// </summary>
        public string GetTempVar => StatementManager.CurrentManager.CurTempVar + Transliter.TransliteChars(_inputParameter.VarName);// данный костыль СИЛЬНЕЙШЕ глючит при идиотских названиях переменных
    }
}
