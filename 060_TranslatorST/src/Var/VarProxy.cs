/*
 * Abstract base that forwards IVar members to the variable a subclass supplies through the
 * abstract Var property. Reads, value access, the type check, updatability and the declaration
 * check pass through. Declaring, changing access or retain, and reading IsOverritenValue throw
 * NotSupportedException. Every member except Metadata is virtual, so subclasses can override
 * individual ones.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    [Serializable]
    public abstract class VarProxy:IVar
    {
        /// <summary>
        /// Read on every forwarded call, so the proxy always follows whatever the subclass
        /// currently returns.
        /// </summary>
        public abstract IVar Var { get; }

        public virtual IExpressionTranslator ExpressionTranslator
        {
            get { return Var.ExpressionTranslator; }
        }

        public virtual Value Value
        {
            get{
                return Var.Value;
            }
            set { 
        		Var.Value = value;
            }
        }

        public virtual IVariableTranslator VariableTranslator
        {
            get { return Var.VariableTranslator; }
        }

        public virtual object Tag
        {
            get { return Var.Tag; }
            set { Var.Tag = value; }
        }

        public virtual string Name
        {
            get { return Var.Name; }
        }

        public virtual IVarTranslator VarTranslator
        {
            get { return Var.VarTranslator; }
        }
        public virtual AccessEnum Access
        {
            get { return Var.Access; }
        }
        public virtual RetainEnum Retain
        {
            get { return Var.Retain; }
        }
        public virtual Value Init
        {
            get { return Var.Init; }
        }
        public virtual IType Type
        {
            get { return Var.Type; }
        }
        public virtual bool IsOverritenValue {
            get { throw new NotSupportedException(); }
        }
        public string Metadata
        {
            get { return Var.Metadata; }
            set { Var.Metadata = value; }
        }
        public virtual IType CheckOp()
        {
            return Var.CheckOp();
        }

        public virtual bool Updatable()
        {
            return Var.Updatable();
        }

        /// <summary>
        /// Forwards the declaration check to the target while Declare below still throws, so a
        /// proxy can be checked but not declared.
        /// </summary>
        public virtual void CheckDeclare()
        {
             Var.CheckDeclare();
        }

        public virtual string Declare()
        {
            throw new NotSupportedException();
        }

        public virtual void SetAccess(AccessEnum access)
        {
            throw new NotSupportedException();
        }

        public virtual void SetRetain(RetainEnum retainEnum)
        {
            throw new NotSupportedException();
        }
    }
}
