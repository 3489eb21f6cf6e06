/*
 * Translates a formal, named-parameter function block call into Lua. The EN field is set when the
 * block declares EN and an EN argument is given, then inputs and in-outs are assigned to block
 * fields. When EN is given, the emitted code opens an "if EN then" guard and sets the block's ENO
 * field to true. The block is then called directly in debug mode, or through pcall with the status
 * stored in __TempValueEnO. ENO is then propagated to the caller's variable and outputs and
 * in-outs are copied back. Finally the guard is closed with an else branch that clears ENO.
 */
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
	internal class FormalFBInvokationTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly FormalFBInvokation FormalFBInvokation;

		public FormalFBInvokationTranslator(FormalFBInvokation formalFBInvokation)
		{
			this.FormalFBInvokation = formalFBInvokation;
		}

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			try
			{
				// EN and ENO are detected by case-insensitive name match against the block's
				// declared parameters.
				var hasEN =
					this.FormalFBInvokation.FunctionBlockVar.FunctionBlock.Params.Any(
						par => string.Equals(par.Name, StandartFunction.EN.Name, System.StringComparison.OrdinalIgnoreCase));
				var hasENO =
					this.FormalFBInvokation.FunctionBlockVar.FunctionBlock.Params.Any(
						par => string.Equals(par.Name, StandartFunction.ENO.Name, System.StringComparison.OrdinalIgnoreCase));
				var inDebugMode = GetTranslationSettings.DebugMode;
				// The EN field is written only when the block declares EN, but the guard emitted
				// later depends only on the caller passing EN.
				if (hasEN && (this.FormalFBInvokation.EN != null))
				{
					var EN = new VarOfFunctionBlock(this.FormalFBInvokation.FunctionBlockVar, StandartFunction.EN.Name);
					this.FileStructure.Append(AssigmentTranslator.SimpleAssign(EN, this.FormalFBInvokation.EN.ParameterTranslator.AsFuncArgument()) + "; ");
				}
				foreach (var parameter in this.FormalFBInvokation.Parameters.OfType<InputParameter>())
				{
					var funcParameter = new VarOfFunctionBlock(this.FormalFBInvokation.FunctionBlockVar, parameter.VarName);

					// Output parameters are skipped here and are read back after the call.
					switch (parameter.Parameter.Access)
					{
						case AccessEnum.Input:
							this.FileStructure.Append(AssigmentTranslator.SimpleAssign(funcParameter,
								parameter.ParameterTranslator.AsFuncArgument()) + "; ");
							break;
						case AccessEnum.InputOutput:
							this.FileStructure.Append(AssigmentTranslator.SimpleAssign(funcParameter,
								parameter.ParameterTranslator.AsRefArgument()) + "; ");
							break;
					}
				}
				var ENOvariable = hasENO
					? new VarOfFunctionBlock(this.FormalFBInvokation.FunctionBlockVar, StandartFunction.ENO.Name)
					: null;
				if (this.FormalFBInvokation.EN != null)
					this.FileStructure.AppendFormat("if {0} then ",
						this.FormalFBInvokation.EN.ParameterTranslator.AsFuncArgument());
				if (hasENO)
					this.FileStructure.AppendFormat(" {0} = true; ", ENOvariable.VarTranslator.Translate());
				// Stays empty in debug mode; it is read only in the non-debug branches.
				var tempVarStatusName = string.Empty;
				if (inDebugMode)
					this.FileStructure.AppendFormat(" {0}(); ",
						this.FormalFBInvokation.FunctionBlockVar.VarTranslator.Translate());
				else
				{
					tempVarStatusName = StatementManager.EnoTempValueName;
					// The first pcall result is true when the block ran without a Lua error and
					// false otherwise.
					this.FileStructure.AppendFormat(" {0} = pcall({1}); ",
						tempVarStatusName,
						this.FormalFBInvokation.FunctionBlockVar.VarTranslator.Translate());
				}

				if (this.FormalFBInvokation.ENO != null)
				{
					if (hasENO)
					{
						//ENO в ФБ
						if (inDebugMode)
							this.FileStructure.AppendFormat("{0} = {1}; ",
								this.FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(),
								ENOvariable.VarTranslator.Translate());
						else
						{
							// On pcall failure both the block's ENO field and the caller's ENO
							// variable become false. On success the caller receives the block's
							// ENO value.
							this.FileStructure.AppendFormat("if {0} then {1} = {2} else {2} = false; {1} = false; end; ", tempVarStatusName,
								this.FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(),
								ENOvariable.VarTranslator.Translate());
						}

					}
					else
					{
						//ENO пытаемся вытащить из ФБ
						if (inDebugMode)
						{
							// In debug mode, when the block has no ENO, the caller's ENO is set to
							// TRUE unconditionally.
							this.FileStructure.Append(this.FormalFBInvokation.ENO.OutputVariable.VariableTranslator.Assign(Value.TRUE) + "; ");
						}
						else
						{
							// In non-debug mode, when the block has no ENO, the caller's ENO
							// receives the pcall status.
							this.FileStructure.AppendFormat("{0} = {1}; ", this.FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(),
								tempVarStatusName);
						}
					}
				}

				foreach (IParameter paramter in this.FormalFBInvokation.Parameters)
				{
					var funcVar = new VarOfFunctionBlock(this.FormalFBInvokation.FunctionBlockVar, paramter.VarName);
					switch (paramter.Parameter.Access)
					{
						case AccessEnum.Output:
							var output = (OutputParameter)paramter;
							//После присвоения замещаем имя фнкции, на ее выходную переменную 
							output.Parameter.SetVarTranslator(funcVar.VarTranslator);
							this.FileStructure.Append(output.ParameterTranslator.AsOutputExpression() + "; ");
							break;
						case AccessEnum.InputOutput:

							// In-out values are copied back to the caller's variable for every
							// block type except AlarmBlock.
							if (!((this.FormalFBInvokation.FunctionBlockVar.FunctionBlock) is AlarmBlock))
							{
								var input = (InputParameter)paramter;
								// Relies on the in-out argument expression being an IVariable;
								// otherwise the cast throws.
								this.FileStructure.Append(AssigmentTranslator.SimpleAssign((IVariable)input.Expression, funcVar.VarTranslator.Translate()) + "; ");
							}
							break;
					}
				}
				if (this.FormalFBInvokation.EN != null) //End of if EN
				{
					// The else branch is emitted only when ENO matters on either side; end always
					// closes the guard.
					if (this.FormalFBInvokation.ENO != null || hasENO)
					{
						this.FileStructure.Append(" else ");
						if (hasENO)
							this.FileStructure.AppendFormat(" {0} = false; ", ENOvariable.VarTranslator.Translate());
						if (this.FormalFBInvokation.ENO != null)
							this.FileStructure.AppendFormat(" {0}; ",
								this.FormalFBInvokation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE));
					}
					this.FileStructure.AppendFormat(" end ");
				}
			}
			catch
			{
				throw;
			}
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
