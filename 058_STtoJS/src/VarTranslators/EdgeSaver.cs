/*
 * Translates edge-detecting variables. A declaration calls a function named after the edge kind,
 * an assignment emits "name:CLK(value)", and a read calls the variable with "()". Fields, function
 * parameters and assignment targets throw NotSupportedException.
 */
using TranslatorST.Expression;
using TranslatorST.Var;

namespace STtoJS.VarTranslators
{
    class EdgeSaver : VarTranslator
    {
        private readonly EdgeVar.EdgeEnum _edgeEnum;

        public EdgeSaver(IVar var, EdgeVar.EdgeEnum edgeEnum) : base(var)
        {
            _edgeEnum = edgeEnum;
        }

        public override string DeclareProperty()
        {
            // Builds the name, "=", the edge value's name followed by "()", then the base class
            // declaration.
            return Var.VarTranslator.Name() + "=" + _edgeEnum + "() " + base.DeclareProperty();
        }

        public override string DeclareField()
        {
            throw new System.NotSupportedException();
        }

        public override string AsFuncParam()
        {
            throw new System.NotSupportedException();
        }

        public override string Assign(IExpression expression)
        {
            // The expression is first cast to the variable's checked type and then passed to CLK.
            return Var.VarTranslator.Name() + ":CLK(" + Var.CheckOp().TypePrinter.CastExpression(expression) + ")";
        }

        public override string Assign(string expression)
        {
            return Var.VarTranslator.Name() + ":CLK(" + expression + ")";
        }

        public override string Translate()
        {
            // Reads invoke the variable, so name e gives "e()".
            return Name() + "()";
        }

        public override string AsTarget()
        {
            throw new System.NotSupportedException();
        }
    }
}
