using System;

namespace TranslatorST.Var
{ 
    /// <summary>
    /// The variable sections that a declaration can appear in.
    /// </summary>
    [Serializable]
    public enum AccessEnum
    {
        Global, 
        Input,
        Output,
        InputOutput, 
        Local,
        Temp, 
        External,
        /// <summary>
        /// Константа (трансляторы Lua и JS).
        /// </summary>
        Const,
        /// <summary>
        /// Функциональный вход (транслятор JS).
        /// </summary>
        FunctionalInput,
        /// <summary>
        /// Доступ программы (VAR_ACCESS).
        /// </summary>
        ofProgAccess
    }

    [Serializable]
    public enum RetainEnum
    {
        /// <summary>
        /// NONE is separate from NON_RETAIN.
        /// </summary>
        RETAIN,
        NON_RETAIN,
        CONSTANT, 
        NONE
    }
}
