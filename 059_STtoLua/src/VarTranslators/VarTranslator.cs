/*
 * Base Lua translator for an ordinary variable. Reads and targets use the transliterated name,
 * assignments produce 'name = value', and declarations produce an initialising assignment.
 * Property declarations let an entry in the init table override the default value, while field
 * declarations produce a Lua local. Scope prefixes are not added here; the wrapper in
 * VarTranslators adds them.
 */
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
using STtoLua.StatementTranslators;

namespace STtoLua.VarTranslators
{
    /// <summary>
    /// Транслятор переменных
    /// </summary>
    public class VarTranslator : IVarTranslator
    {
        /// <summary>
        /// The variable whose name, access, type and initial value drive every output.
        /// </summary>
        protected readonly IVar Var;

        /// <inheritdoc />
        public VarTranslator(IVar var)
        {
            Var = var;
        }

        /// <inheritdoc />
        public virtual string Translate()
        {
            return Name();
        }

        /// <inheritdoc />
        public virtual string AsTarget()
        {
            return Translate();
        }

        /// <inheritdoc />
        public virtual string Assign(IExpression expression)
        {
            // Casts the expression with the type printer of the checked type before building the
            // assignment.
            return AssigmentTranslator.SimpleAssign(Var, Var.CheckOp().TypePrinter.CastExpression(expression));
        }

        /// <inheritdoc />
        public virtual string Assign(string expression)
        {
            var retainCode = string.Empty;
            // Only global variables declared RETAIN get a RETAIN.Vars entry before the
            // assignment. The hash comes from the .NET string hash, so it is not guaranteed to be
            // the same on another runtime.
            if (Var.Access == AccessEnum.Global && Var.Retain == RetainEnum.RETAIN)
                retainCode += string.Format("RETAIN.Vars.{0} = {{ Name = '{0}', Type = {1}, Hash = {2}, Retain = true }} ",
                    Transliter.Translite(Var.Name),
                    Var.Type.TypePrinter.TranslatedType(),
                    Var.Name.GetHashCode());

            return retainCode + AssigmentTranslator.SimpleAssign(Var, expression);
        }

        /// <inheritdoc />
        public virtual string DeclareProperty()
        {
            var type = Var.CheckOp();
            // A variable whose type is a function block is initialised by the function block
            // printer instead.
            if (type.Is<FunctionBlock>())
                return STtoLua.FunctionBlocks.FunctionBlockPrinter.GetFunctionBlockPrinter.Init(type.As<FunctionBlock>(),
                    Var);

            // Constants produce no declaration here.
            if (Var.Access == AccessEnum.Const)
                return string.Empty;

            var name = Name();

            // A non-global variable takes init.name when it is present and the default otherwise;
            // for example, 'x = init.x ~= nil and init.x or 0'.
            var varInit = Var.Access != AccessEnum.Global ? "init." + name + " ~= nil and init." + name + " or " : string.Empty;
            // For BOOL, the 'a and b or c' idiom would discard an init value of false, so
            // 'init.name == nil and' is added. Then false yields false, nil yields the default,
            // and true yields true.
            if (type == ElementaryType.BOOL && !string.IsNullOrEmpty(varInit))
                varInit += "init." + name + " == nil and ";
            // BOOL and string defaults go through the type printer's cast, while other types are
            // const-cast to the declared type and translated.
            var init = type == ElementaryType.BOOL ||
                       type is StringType 
                ? type.TypePrinter.CastExpression(Var.Init)
                : Var.Init.ConstCast(Var.Type).ExpressionTranslator.Translate();
            // Goes through the string Assign, so a global RETAIN variable also gets its
            // RETAIN.Vars entry.
            return Assign(varInit + init) + "; \n";
        }

        /// <inheritdoc />
        public virtual string DeclareField()
        {
            // Unlike DeclareProperty, only BOOL uses the cast here, and there is no init-table
            // fallback.
            var init = Var.Type == ElementaryType.BOOL
                ? Var.Type.TypePrinter.CastExpression(Var.Init)
                : Var.Init.ConstCast(Var.Type).ExpressionTranslator.Translate();

            return "local " + Assign(init) + "; ";
        }

        /// <inheritdoc />
        public virtual string AsFuncParam()
        {
            return Name();
        }

        /// <summary>
        /// Not virtual, so subclasses share the transliterated name, and the base Translate,
        /// AsTarget and AsFuncParam all return it.
        /// </summary>
        public string Name()
        {
            return Transliter.Translite(Var.Name);
        }

        /// <summary>
        /// Null unless a subclass sets it. In that case the explicit Value property reads null and
        /// ignores writes.
        /// </summary>
        protected virtual IValueSaver ValueSaver { get; set; }

        Value IValueSaver.Value
        {
            get { return ValueSaver?.Value; }
            set
            {
                if (ValueSaver != null)
                    ValueSaver.Value = value;
            }
        }
    }
}
