/*
 * Declares an SFC step and exposes its T and X fields. Declaring rejects a name already used in
 * the network. It then puts a StepVar under the step's name among the parser's readable variables
 * and adds the step to the network's step table. Checking validates each of the step's action
 * associations.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;

namespace TranslatorST.SFC
{
    [Serializable]
    public class Step : SFCStatement
    {
        /// <summary>
        /// Set in _Declare and null until then.
        /// </summary>
        SFCNetwork _sfcNetwork;
        IVariable _t;
        IVariable _x;

        public override ISFCStatementTranslator SFCStatementTranslator => Settings.GetTranslationSettings.SFCStatementTranslators.GetStepTranslator(this);

        public string Name { get; set; }
        
        public List<ActionAssociation> ActionAssociations { get; set; }

        protected override void _Declare(SFCNetwork sfcNetwork) 
        {
            _sfcNetwork = sfcNetwork;
            if (_sfcNetwork.Steps.ContainsKey(Name))
                throw new SemanticErrorMessage("ST.SFC.StepDeclaration", Name, "ST.SemanticError.SFC.StepAlreadyDefined", Name);

            // The step name becomes readable as a variable of StepType, not as a value.
            var stepVar = new StepVar(){ Step = this };
            ParserState.AddCurReadVar(Name, stepVar);
            _sfcNetwork.Steps.Add(Name, this);
        }

        protected override void _CheckDeclare()
        {
            foreach (var actionAssociation in ActionAssociations)
            {
                actionAssociation.CheckDeclare();
            }
        }

        protected override string _ErrorMessage()
        {
            return $"{FixedLexeme.Step} {Name}";
        }

        /// <summary>
        /// Same text as ErrorMessage, so it includes the region.
        /// </summary>
        public override string ToString()
        {
            return ErrorMessage();
        }

        /// <summary>
        /// Created on first use and then reused, so every read of T or X returns the same
        /// StepVariable.
        /// </summary>
        public IVariable T => _t ?? (_t = new StepVariable(this, "T"));

        public IVariable X => _x ?? (_x = new StepVariable(this, "X"));

        public bool Initial { get; set; }
    }
}
