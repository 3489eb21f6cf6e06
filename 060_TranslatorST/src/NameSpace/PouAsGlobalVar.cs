using System;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.Var;

namespace TranslatorST.NameSpace
{
    /// <summary>
    /// Описывает переменную (POU), которая определяет глобальную область видимости. Переменные из такой области видимости должны
    /// быть точками входа в программу.
    /// </summary>
    [Serializable]
    class PouAsGlobalVar : PouAsVar
    {
        public PouAsGlobalVar(PouName pouName) : base(pouName)
        {
        }

        /// <exception cref="SemanticErrorMessage">Оказалось, что переменная не является глобальной</exception>
        protected override IVar CreateVar()
        {
            PouName.GetPou<IVar>();
            // Here an unknown name and a wrong kind give separate errors, unlike the base class,
            // which gives one error for both.
            _var = PouName.POU as IVar;
            if (_var == null)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownGlobalVar", new[] { PouName.ToString() });
            // Only variables with global access count as global entry points.
            if (PouName.RestNames.Length > 0 || _var.Access != TranslatorST.Var.AccessEnum.Global)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.GlobalVarExpected", new[] { PouName.Names.Aggregate((res, next) => res + "." + next) });
            return _var;
        }
    }
}
