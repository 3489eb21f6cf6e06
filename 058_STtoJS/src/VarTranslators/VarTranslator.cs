/*
 * The base JavaScript translator for one variable. Its name is the transliterated ST name, and
 * reads and targets both use that name. Assignments cast the value to the variable's type and emit
 * "target = value;". DeclareProperty emits a "this.name = init;" initializer, hands function block
 * variables to the block printer and returns nothing for External variables. DeclareField builds
 * an initial value and passes it through Assign(string). Value forwards to ValueSaver, which this
 * class never sets.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
using AlvaVio.Library.LanguageService;

namespace STtoJS.VarTranslators
{
    public class VarTranslator : IVarTranslator, IValueSaver
    {
        protected readonly IVar Var;
        
        protected virtual IValueSaver ValueSaver { get; set; }

        public VarTranslator(IVar var)
        {
            Var = var;
        }

        public virtual string Translate()
        {
            return Name();
        }

	    public virtual string AsTarget()
	    {
		    return Translate();
	    }

        public virtual string Assign(IExpression expression)
        {
            // The target text comes from Var.VariableTranslator.AsTarget rather than from this
            // instance, so any wrapper registered for the variable adds its prefix.
            return STtoJS.StatementTranslators.AssigmentTranslator.SimpleAssign(Var, Var.CheckOp().TypePrinter.CastExpression(expression));
        }
        
        public virtual string Assign(string expression)
        {
            string accHelper = string.Empty;

            // A Global variable first gets a RETAIN.Vars entry holding its transliterated name,
            // its translated type and the hash of its ST name, so the output is that entry
            // followed by the plain assignment.
            if (Var.Access == AccessEnum.Global)
            {
                accHelper += string.Format("RETAIN.Vars.{0} = {{ Name = '{0}', Type = {1}, Hash = {2}, Retain = true }}; ",  Transliter.Translite(Var.Name), Var.Type.TypePrinter.TranslatedType(), Var.Name.GetHashCode());
            }
            
            accHelper += STtoJS.StatementTranslators.AssigmentTranslator.SimpleAssign(Var, expression);
            return accHelper;
        }

        public virtual string DeclareProperty()
        {
            var type = Var.CheckOp();
			// A variable of function block type is declared entirely by the block printer.
			if (type.Is<FunctionBlock>())
			{
				return STtoJS.FunctionBlocks.FunctionBlockPrinter.GetFunctionBlockPrinter.Init(type.As<FunctionBlock>(), Var);
			}

            if (Var.Access == AccessEnum.External)
                return string.Empty;

            // BOOL and string types use their type printer's cast of the initial value, and other
            // types const-cast the initial value and translate it.
            var expression = type == ElementaryType.BOOL || type is StringType ? type.TypePrinter.CastExpression(Var.Init) : Var.Init.ConstCast(Var.Type).ExpressionTranslator.Translate();

            string accHelper = "this.";

            accHelper += Name() + " = " + expression + ";";
            return accHelper;
        }

        public virtual string DeclareField()
        {
            string init;
            // Standard function block fields are initialized with " new Type()", leading space
            // included.
            if (Var.Type is StandartFB)
            {
                init = string.Format(" new {0}()", Var.Type.TypePrinter.TranslatedType());
            }
            else if ((Var.Type) == ElementaryType.BOOL)
            {
                init = Var.Type.TypePrinter.CastExpression(Var.Init);
            }
            else
            {
                init = Var.Init.ConstCast(Var.Type).ExpressionTranslator.Translate();
            }

            // Because this goes through the virtual Assign(string), Global fields also get their
            // RETAIN entry and subclasses' overrides apply.
            return Assign(init);
        }

        public virtual string AsFuncParam()
        {
            return Name();
        }

        public string Name()
        {
            return Transliter.Translite(Var.Name);
        }

        Value IValueSaver.Value
        {
            get { return ValueSaver.Value; }
            set { ValueSaver.Value = value; }
        }
    }
}
