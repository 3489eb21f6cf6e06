/*
 * Builds the Lua constructor call for an SFC action association as a single string. The string is
 * a table holding the qualifier flag set to true, an optional time T, and two closures.
 * Invocation(Q,A) runs the linked action when A is truthy and then copies Q into each indicator
 * variable. Deactivation(Q) only copies Q into the indicator variables. Associations are built
 * only inline through DeclareField; InitField and Invoke throw.
 */
using System.Linq;
using System.Text;
using TranslatorST.Expression;
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Variables;

namespace STtoLua.SFCStatmentTranslators
{
	public class ActionAssociationTranslator : ISFCStatementTranslator
	{
		private ActionAssociation ActionAssociation { get; }

		public ActionAssociationTranslator(ActionAssociation actionAssociation)
		{
			this.ActionAssociation = actionAssociation;
		}

		#region Свойства

		public static string ActionAsociationClassName => "ActionAssociation";

		#endregion

		#region Методы

		public string DeclareField()
		{
			var sb = new StringBuilder();
			sb.Append(ActionAsociationClassName + "({");
			// The qualifier text itself becomes the table key, so qualifier N yields "N=true,".
			sb.Append(this.ActionAssociation.ActionQualifier.Qualifier + "=true,");
			if (this.ActionAssociation.ActionQualifier.ActionTime != null)
				sb.Append("T=" + this.ActionAssociation.ActionQualifier.ActionTime.ExpressionTranslator.Translate() + ",");
			// The closure bodies are returned strings, not appended to the file structure, so they
			// nest inside this constructor text.
			sb.Append("Invocation=function (Q,A) " + Invocation() + " end,");
			sb.Append("Deactivation=function (Q) " + Deactivation() + "end ,");
			sb.Append("})");
			return sb.ToString();
		}

		/// <summary>
		/// Неактуален, действия инициализируются при инициализации шагов
		/// </summary>
		/// <returns></returns>
		public string InitField()
		{
			throw new System.NotSupportedException();
		}

		private string Invocation()
		{
			var sb = new StringBuilder();
			if (this.ActionAssociation.Action != null)
				sb.Append("if A then " + this.ActionAssociation.Action.SFCStatementTranslator.Invoke() + " end; ");
			foreach (var indicatorVar in this.ActionAssociation.IndicatorVars)
				sb.Append(StatementTranslators.AssigmentTranslator.SimpleAssign(indicatorVar, "Q") + "; ");
			return sb.ToString();
		}

		//IndicatorVars
		private string Deactivation()
		{
			// With no indicator variables this yields an empty string, giving "function (Q) end".
			return this.ActionAssociation.IndicatorVars.Aggregate(string.Empty,
				(current, indicatorVar) => current + StatementTranslators.AssigmentTranslator.SimpleAssign(indicatorVar, "Q") + "; ");
		}

		public string Invoke()
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}
}
