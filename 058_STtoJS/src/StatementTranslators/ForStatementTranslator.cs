/*
 * Translates a FOR statement into a labeled JavaScript while loop, appending to the current file
 * structure and returning an empty string. The loop name is borrowed from the shared
 * StatementManager for the length of the call, so nested loops get distinct names. The limit and
 * step are evaluated once into vars before the loop starts.
 */
namespace STtoJS.StatementTranslators
{
    using System;
    using System.Linq;

    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    internal class ForStatementTranslator : IStatementTranslator
    {
        private readonly ForStatement _forStatement;

        /// <summary>
        /// Initializes a new instance of the <see cref="ForStatementTranslator"/> class.
        /// </summary>
        /// <param name="forStatement">FOR statement object.</param>
        public ForStatementTranslator(ForStatement forStatement)
        {
            this._forStatement = forStatement;
        }

        /// <summary>
        /// Translates this instance.
        /// </summary>
        public string Translate()
        {
            // Increment and get LoopVar
            StatementManager.CurrentManager.IncLoopVarIndex();
            // After the increment, a top-level loop gets index 1, so loopVar is "__LoopVar1" and
            // the derived names are "__LoopVar1Step" and "__LoopVar1Limit". The same name also
            // serves as the loop label that EXIT breaks to.
            var loopVar = StatementManager.CurrentManager.GetLoopVar();
            var loopStep = loopVar + "Step";
            var loopLimit = loopVar + "Limit";

            var controlVariable = _forStatement.ControlVarAssigment.Variables.First();

            FileStructure.Append(controlVariable.VariableTranslator.Assign(_forStatement.ControlVarAssigment.Exp));

            FileStructure.Append($"var {loopLimit} = {_forStatement.To.ExpressionTranslator.Translate()};");
            FileStructure.Append(Environment.NewLine);
            FileStructure.Append($"var {loopStep} = {_forStatement.By.ExpressionTranslator.Translate()};");
            FileStructure.Append(Environment.NewLine);
            FileStructure.Append($"var {loopVar} = {1};");
            FileStructure.Append(Environment.NewLine);
            // A positive step counts up while the variable is at most the limit, and a zero or
            // negative step counts down while it is at least the limit. With FROM 1 TO 3 BY 1 the
            // body runs for 1, 2 and 3, then 4 fails the test.
            FileStructure.Append(loopVar + ": while (("+loopStep+" > 0 && " + controlVariable.VariableTranslator.Translate() + " <= " + loopLimit + ")" + Environment.NewLine  + " || ("+loopStep+"<= 0 && " + controlVariable.VariableTranslator.Translate() + ">= " + loopLimit + "))  {");
            _forStatement.Statement.StatementTranslator.Translate();
            // The step is added after the body, so an EXIT, which breaks to the label, leaves
            // without this increment.
            FileStructure.Append($"{controlVariable.VariableTranslator.Translate()}+={loopStep};");
            FileStructure.Append(Environment.NewLine);
            FileStructure.Append("} ");

            // This must balance the increment above, or every later loop and EXIT would use a
            // shifted name.
            StatementManager.CurrentManager.DecLoopVarIndex();
            return string.Empty;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        /// <value>
        /// The file structure.
        /// </value>
        protected FileStructure FileStructure
            => GetTranslationSettings.CurrentCodeGenerator.FileStructure;
    }
}
