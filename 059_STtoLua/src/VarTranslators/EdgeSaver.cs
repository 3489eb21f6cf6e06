/*
 * Translates a variable backed by an edge object. Its declaration builds the object by calling a
 * Lua function named after the edge enum value, assignments call the object's CLK method, and a
 * read calls the object with no arguments. Field, parameter and target forms throw
 * NotSupportedException.
 */
using TranslatorST.Expression;
using TranslatorST.Var;

namespace STtoLua.VarTranslators {
    /// <summary>
    /// Сохранение переменной с использованием <see cref="EdgeVar"/>.
    /// </summary>
    internal class EdgeSaver : VarTranslator {
        private readonly EdgeVar.EdgeEnum _edgeEnum;

        /// <inheritdoc />
        public EdgeSaver(IVar var, EdgeVar.EdgeEnum edgeEnum)
            : base(var) {
            _edgeEnum = edgeEnum;
        }

        /// <inheritdoc />
        public override string DeclareProperty() {
            // The enum's ToString supplies the Lua constructor name, and the base declaration is
            // appended after the constructor call.
            return Var.VarTranslator.Name() + "=" + _edgeEnum + "() " + base.DeclareProperty();
        }

        /// <inheritdoc />
        public override string DeclareField() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public override string AsFuncParam() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public override string Assign(IExpression expression) {
            // The expression is first cast with the type printer of the variable's checked type,
            // then passed to CLK.
            return Var.VarTranslator.Name() + ":CLK(" + Var.CheckOp()
                .TypePrinter.CastExpression(expression) + ")";
        }

        /// <inheritdoc />
        public override string Assign(string expression) {
            return Var.VarTranslator.Name() + ":CLK(" + expression + ")";
        }

        /// <inheritdoc />
        public override string Translate() {
            // A read of the edge is a call on the object, such as 'name()'.
            return Name() + "()";
        }

        /// <inheritdoc />
        public override string AsTarget() {
            throw new System.NotSupportedException();
        }
    }
}
