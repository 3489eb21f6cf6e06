using System;
using TranslatorST.Errors;
using TranslatorST.Var;
 
namespace TranslatorST.NameSpace
{
    /// <summary>
    /// Описывает переменную (POU), которая определяет локальную область видимости (переменные). Локальной является область
    /// видимости, без глобальных пеменных, не являющихся точками входа в программу.
    /// </summary>
    [Serializable]
    class PouAsVar : VarProxy
    {
        protected readonly PouName PouName;
        protected IVar _var;

        protected internal PouAsVar(PouName pouName)
        {
            PouName = pouName;
        }

        /// <summary>
        /// The variable is resolved lazily, and CreateVar stores the result in _var.
        /// </summary>
        public override IVar Var => _var ?? CreateVar();

        /// <exception cref="SemanticErrorMessage"> Оказалось, что переменная не является локальной</exception>
        protected virtual IVar CreateVar()
        {
            PouName.GetPou<IVar>();
            // The name must resolve completely to a variable; trailing names are not accepted
            // here.
            if (!(PouName.POU is IVar) || PouName.RestNames.Length > 0)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownVar", new[] { PouName.ToString() });
            return _var = (IVar)PouName.POU;
        }

        public override string ToString() => PouName.ToString();

        public override object Tag { get; set; }
    }
}
