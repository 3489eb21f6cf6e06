/*
 * Abstract base for all ST statements: each one supplies a translator and a check. Declaring does
 * nothing by default, and error text falls back to ToString.
 */
using System;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Statement
{
    [Serializable]
    public abstract class Statement
    {
        public abstract IStatementTranslator StatementTranslator { get; }
        public abstract void CheckDeclare();
        public virtual void Declare(FunctionBlock functionBlock) {}
        public virtual string ErrorMessage()
        {
            return ToString();
        }

        /// <summary>
        /// Throws unless a subclass overrides it. StatementList returns the region of its first
        /// statement.
        /// </summary>
        public virtual Region Region
        {
            get => throw new NotSupportedException();
            internal set => throw new NotSupportedException();
        }
    }
}
