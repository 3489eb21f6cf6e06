/*
 * Translates a positional function block call. It filters the block's declared parameters,
 * dropping any whose name matches an entry in StandartFunction.ENS, and pairs the i-th remaining
 * parameter with the i-th argument. Inputs and in-outs are assigned to block fields, then the
 * block is called directly in debug mode or through pcall, whose result is discarded. Outputs and
 * in-outs are then copied back to the argument variables.
 */
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.Settings;
using TranslatorST.Statement;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace STtoLua.StatementTranslators
{
	internal class InformalFBInvocationTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly InformalFBInvocation InformalFBInvocation;

		public InformalFBInvocationTranslator(InformalFBInvocation informalFBInvocation)
		{
			this.InformalFBInvocation = informalFBInvocation;
		}

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			//Помещаем в parameters параметры исключая ENO,EN.
			var parameters = new List<IVar>();
			foreach (var parameter in this.InformalFBInvocation.FunctionBlockVar.FunctionBlock.Params)
			{
				// A parameter is kept only if its name matches no ENS entry, compared
				// case-insensitively.
				if (StandartFunction.ENS.All(en => !string.Equals(en.Name, parameter.Name, System.StringComparison.OrdinalIgnoreCase)))
					parameters.Add(parameter);
			}
			//Присваиваем входные выходные значения в параметры вызываемой функции.
			for (var i = 0; i < parameters.Count; i++)
			{
				var funcParameter = parameters[i];
				// Positional pairing relies on the argument list being at least as long as the
				// filtered parameter list.
				var variable = this.InformalFBInvocation.Parameters[i];
				switch (funcParameter.Access)
				{
					case AccessEnum.Input:
						// Inputs go through a full assignment statement, which writes itself.
						// In-outs use SimpleAssign with the translated argument text.
						Assigment.CreateSingleAssigment(new VarOfFunctionBlock(this.InformalFBInvocation.FunctionBlockVar, funcParameter.Name), variable).StatementTranslator.Translate();
						break;
					case AccessEnum.InputOutput:
						this.FileStructure.Append(AssigmentTranslator.SimpleAssign(
							new VarOfFunctionBlock(this.InformalFBInvocation.FunctionBlockVar, funcParameter.Name), variable.ExpressionTranslator.Translate()) + " ");
						break;
				}
			}
			var inDebugMode = GetTranslationSettings.DebugMode;
			if (inDebugMode)
				this.FileStructure.AppendFormat("{0}();", this.InformalFBInvocation.FunctionBlockVar.VarTranslator.Translate());
			else
				this.FileStructure.AppendFormat("pcall({0});", this.InformalFBInvocation.FunctionBlockVar.VarTranslator.Translate());
			for (var i = 0; i < parameters.Count; i++)
			{
				var funcParameter = parameters[i];
				var variable = this.InformalFBInvocation.Parameters[i];
				switch (funcParameter.Access)
				{
					case AccessEnum.Output:
						// Relies on output arguments being IVariable; otherwise the cast throws.
						Assigment.CreateSingleAssigment((IVariable)variable,
							new VarOfFunctionBlock(
								this.InformalFBInvocation.FunctionBlockVar, funcParameter.Name)).StatementTranslator.Translate();
						break;
					case AccessEnum.InputOutput:
						this.FileStructure.Append(AssigmentTranslator.SimpleAssign((IVariable)variable,
							new VarOfFunctionBlock(this.InformalFBInvocation.FunctionBlockVar, funcParameter.Name).VarTranslator.Translate()) + " ");
						break;
				}
			}
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
