/*
 * Turns an ST array element access into Lua indexing text, either for reading or as an assignment
 * target. Both forms print the base variable through its own translator and then add one bracket
 * per index through AsString. Assign first casts the right-hand side to the array's type.
 */
using TranslatorST.Expression;
using TranslatorST.Variables;
using STtoLua.StatementTranslators;


namespace STtoLua.ExpressionTranslators
{
  public class ArrayVariableTranslator : IVariableTranslator, IExpressionTranslator
	{
		private readonly ArrayVariable _arrayVariable;
		public ArrayVariableTranslator(ArrayVariable arrayVariable)
		{
			_arrayVariable = arrayVariable;
		}

		public string Translate()
		{
			// Passing the base's Translate method lets the same bracket loop serve reads, while
			// AsTarget passes the base's AsTarget instead.
			return  AsString(_arrayVariable, _arrayVariable.Variable.VariableTranslator.Translate);
		}

    public string Assign(IExpression expression)
		{
			return AssigmentTranslator.SimpleAssign(_arrayVariable, _arrayVariable.CheckOp().TypePrinter.CastExpression(expression));
		}

		/// <summary>
		/// Appends one bracket per index. For a fixed subrange ARRAY[5..9], index i prints as
		/// "i+1-(5)", so 5 maps to 1. Dynamic subranges keep the index as is.
		/// </summary>
		private static string AsString(ArrayVariable arrayVariable, System.Func<string> asExprOrTarget)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder(asExprOrTarget());
			for (int i = 0; i < arrayVariable.IntExpList.Count; i++)
			{
				result.Append("[");
				// Subrange i goes with index expression i, so the ArrayType needs at least as many
				// subranges as the access has indices.
				var subrange = ((TranslatorST.DataTypes.ArrayType)arrayVariable.Variable.CheckOp()).subranges[i];
				string index = arrayVariable.IntExpList[i].ExpressionTranslator.Translate();
				if(subrange.IsDynamic) result.Append(index);
				else result.Append(index + "+1-(" +subrange.BeginCnst + ")");
				result.Append("]");
			}
			return result.ToString();
		}

    public string AsTarget()
    {
      return AsString(_arrayVariable, _arrayVariable.Variable.VariableTranslator.AsTarget);
    }
  }
}
