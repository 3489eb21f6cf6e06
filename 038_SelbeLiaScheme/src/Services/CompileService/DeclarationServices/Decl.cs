using SelbeLia.Types;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{

    /// <summary>
    /// Объявление - элемент объявления в области VAR
    /// </summary>
    public class Decl
    {
        /// <summary>
        /// Уникальный ИД объявления, представляющий собой ИД адреса в иерархии элементов
        /// </summary>
        public readonly long Id;
        /// <summary>
        /// Имя объявления
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// Инициализация  - начальное значение или привязка
        /// </summary>
        public readonly string InitialValue;
        /// <summary>
        /// Sign: true - параметр, false - локальная переменная
        /// </summary>
        public readonly bool IsParam;

        /// <summary>
        /// Type name as written into the declaration text after the colon.
        /// </summary>
        public readonly string Type;

        public readonly AccessTypes ParamAccess;

        public readonly LocalAccessTypes LocalAccess;

        public readonly ModifierTypes ModifierType;
        
        public readonly  EdgeTypes EdgeType;
        /// <summary>
        /// Parameter form: sets IsParam true; LocalAccess keeps its default value and is not used
        /// for the group key.
        /// </summary>
        public Decl(string name, string type, string value, AccessTypes paramAccess, 
            ModifierTypes modifierType = ModifierTypes.NONE, 
            EdgeTypes edgeType = EdgeTypes.NONE)
        {
            Name = name;
            Type = type;
            InitialValue = value;
            ParamAccess = paramAccess;
            IsParam = true;
            ModifierType = modifierType;
            EdgeType = edgeType;
        }

        /// <summary>
        /// Local form: sets IsParam false and never sets an edge type, so locals never get an edge
        /// keyword.
        /// </summary>
        public Decl(string name, string type, string value, LocalAccessTypes localAccess, ModifierTypes modifierType = ModifierTypes.NONE)
        {
            Name = name;
            Type = type;
            InitialValue = value;
            LocalAccess = localAccess;
            IsParam = false;
            ModifierType = modifierType;
            EdgeType = EdgeTypes.NONE;
        }

        /// <summary>
        /// Order of sections: Input 0, InOut 1, Output 2, and any other parameter access goes with
        /// Input; locals use 10 plus their access value, so they always come after all parameters.
        /// </summary>
        public int GroupKey =>
            IsParam ? ParamAccess == AccessTypes.Input ? 0 :
                (ParamAccess == AccessTypes.InOut ? 1 :
                    (ParamAccess == AccessTypes.Output ? 2 : 0)) :
                10 + (int) LocalAccess;
    }
}
