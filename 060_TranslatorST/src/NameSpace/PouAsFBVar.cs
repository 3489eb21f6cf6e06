/*
 * Resolves a dotted name lazily to a variable whose type is a function block and exposes that
 * block; resolution goes through the shared PouName lookup and must use up every name.
 */
using System;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
 
namespace TranslatorST.NameSpace
{
    /// <summary>
    /// Описывает переменную (POU), которая определяет пространство имен для математического типа "функциональный блок"
    /// </summary>
    [Serializable]
    class PouAsFBVar : PouAsVar, IFunctionBlockVar
    {
        public PouAsFBVar(PouName pouName) : base(pouName)
        {
        }

        protected override IVar CreateVar()
        {
            PouName.GetPou<IVar>();
            _var = PouName.POU as IVar;
            // A result that is not a variable at all is reported as unknown, before the
            // function-block check below.
            if (_var == null)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownVar", new[] { PouName.ToString() });
            if (PouName.RestNames.Length > 0 || !(_var is IFunctionBlockVar))
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.VariableIsNotFunctionBlockVar", new[] { PouName.ToString() });
            return _var;
        }

        public FunctionBlock FunctionBlock => ((IFunctionBlockVar)Var).FunctionBlock;
    }
}
