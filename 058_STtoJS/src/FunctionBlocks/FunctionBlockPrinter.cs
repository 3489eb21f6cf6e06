/*
 * Emits the JavaScript form of ST function blocks and programs. DeclareType writes a constructor
 * function that declares one property per variable and an SFC field per step, then a
 * prototype._call method that holds the translated body. It also records FB and variable metadata
 * in the current JSCodeGenerator. Other members build instance creation, initial-value object
 * literals and assignments. Subclasses change how instances are created, how fields are named and
 * how types are named by overriding NewFB, TransliteField and TranslatedType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using StatementTranslator = STtoJS.StatementTranslators.AssigmentTranslator;
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.DataTypes;
using TranslatorST.FunctionBlocks;
using TranslatorST.Variables;
using TranslatorST.Var;
using TranslatorST.SFC;
using TranslatorST.Metadata;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using STtoJS.StatementTranslators;
using AlvaVio.Library.LanguageService;

namespace STtoJS.FunctionBlocks
{
    public class FunctionBlockPrinter : IStaticFunctionBlockPrinter
    {
        public const string SelfStr = "this.";
        public const string LocalsPrefix = "";
        public const string LocalsStr = "this.";
        /// <summary>
        /// Prefix for built-in block constructors. It is used both when creating instances and in
        /// edge-variable metadata.
        /// </summary>
        public const string StandardFBPref = "StandardFB.";

        /// <summary>
        /// Set once by the static constructor. Subclasses hide it with their own static instance.
        /// </summary>
        public static FunctionBlockPrinter GetFunctionBlockPrinter { get; private set; }

        protected FunctionBlockPrinter() { }

        static FunctionBlockPrinter()
        {
            GetFunctionBlockPrinter = new FunctionBlockPrinter();
        }

        public void DeclareType(FunctionBlock functionBlock, int startLine, int endLine)
        {
            // Temp-variable and saver state is cleared first, so nothing carries over from the
            // previous block.
            StatementManager.CurrentManager.ResetTempVar();
            VarTranslators.VarTranslators.GetVarTranslators.ResetSavers();


            var funcName = Transliter.Translite(functionBlock.Name);

            // Metadata is registered before any code is written. It is skipped if TranslatedType
            // already registered this block.
            CreateMetadata(functionBlock);

            FileStructure.AppendFormat("function {0} () {{\n",funcName);

            // Variable translators render according to this visibility while the declarations and
            // body are emitted. It is set back to None after _call is closed.
            VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.FB);

            // Properties are declared in a fixed order: inputs, outputs, in-outs, temps, locals,
            // externals, then SFC step fields.
            foreach (IVar variable in functionBlock.InputParams.Values)
            {
                variable.VarTranslator.DeclareProperty();
            }

            foreach (IVar variable in functionBlock.OutputParams.Values)
            {
                variable.VarTranslator.DeclareProperty();
            } 

            foreach (IVar variable in functionBlock.InputOutputParams.Values)
            {
                variable.VarTranslator.DeclareProperty();
            } 

            foreach (IVar variable in functionBlock.TempVars.Values)
            {
                variable.VarTranslator.DeclareProperty();
            }

            foreach (IVar variable in functionBlock.LocalVars.Values)
            {
                variable.VarTranslator.DeclareProperty();
            }
            
            foreach (IVar variable in functionBlock.ExternalVars.Values)
            {
                variable.VarTranslator.DeclareProperty();
            }
            
            foreach (SFCStatement _ in functionBlock.SFCStatements)
            {
                _.SFCStatementTranslator.DeclareField();
            }

            FileStructure.Append("\r\n }; \r\n");


            // The body is placed on the prototype, so all instances share one _call and reach
            // their state through this.
            FileStructure.Append(funcName + ".prototype._call = function() { \r\n");

            // объявление временных переменных
            FileStructure.AppendFormat("var {0}, {1}; \r\n", "__TempValueEnO", "TRASH");

            // A block without a body still gets an _call that only declares the two locals.
            if (functionBlock.FunctionBlockBody != null)
            {
                functionBlock.FunctionBlockBody.StatementTranslator.Translate();
            }

            FileStructure.Append("\n } \n");

            VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.None);


            // Programs are collected on the generator in addition to being declared as types.
            if (functionBlock is Program)
            {
                JSCodeGenerator.Current.DefinitePrograms.Add((Program)functionBlock);
            }

        }

        private void CreateMetadata(FunctionBlock functionBlock)
        {
            // Keeps metadata to one entry per block, whether DeclareType or TranslatedType reaches
            // it first.
            if (JSCodeGenerator.Current.DeclaredTypes.Contains(functionBlock))
            {
                return;
            }
            FBMetadata fbMetadata = new FBMetadata();
            fbMetadata.Name = Transliter.Translite(functionBlock.Name);
            fbMetadata.HashCode = functionBlock.Name.GetHashCode();

            // Only inputs, outputs, locals and in-outs are described. Temps and externals get no
            // metadata. Union drops repeated variable objects.
            foreach (IVar var in functionBlock.InputParams.Values.Union(functionBlock.OutputParams.Values).Union(functionBlock.LocalVars.Values).Union(functionBlock.InputOutputParams.Values))
            {
                VarMetadata varMetadata = new VarMetadata();
                varMetadata.Name = TransliteField(var.Name);
                varMetadata.HashCode = var.Name.GetHashCode();
                varMetadata.Access = var.Access;
                varMetadata.Value = Translate(var);
                if (VarAs.Is<EdgeVar>(var))
                {
                    // Edge variables carry a ready-made type fragment such as "Type =
                    // StandardFB.<edgeEnum>, " in place of a translated type name.
                    varMetadata.Type = string.Format("Type = {0}{1}, ", StandardFBPref, VarAs.As<EdgeVar>(var).edgeEnum);
                }
                else
                {
                    varMetadata.Type = var.Type.TypePrinter.TranslatedType();
                }

                // The flag is true only for RETAIN and false for every other retain setting.
                varMetadata.Retain = var.Retain == RetainEnum.RETAIN;

                if (!string.IsNullOrEmpty(var.Metadata))
                {
                    varMetadata.CustomMetadata = var.Metadata;
                }
                fbMetadata.VarMetadata.Add(varMetadata);
            }

            JSCodeGenerator.Current.FBMetadata.Add(fbMetadata);
            JSCodeGenerator.Current.DeclaredTypes.Add(functionBlock);
        }

        /// <summary>
        /// Read from the current code generator on each access, so output goes to whichever
        /// generator is active at the time.
        /// </summary>
        protected FileStructure FileStructure { get { return Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure; } }
        /// <summary>
        /// The string-returning form is not supported. Output goes through the
        /// FileStructure-writing overload instead.
        /// </summary>
        public string DeclareType(FunctionBlock functionBlock)
        {
            throw new NotSupportedException();
        }
        public string CastExpression(FunctionBlock functionBlock, IExpression expression)
        {
            return expression.ExpressionTranslator.Translate();
        }

        /// <summary>
        /// Registers metadata as a side effect, so naming a block's type also describes it.
        /// </summary>
        public virtual string TranslatedType(FunctionBlock functionBlock)
        {
            CreateMetadata(functionBlock);
            return Transliter.Translite(functionBlock.Name);
        }

        protected virtual string NewFB(FunctionBlock functionBlock)
        {
            // Built-in blocks are reached through the StandardFB. prefix. User blocks use their
            // transliterated name.
            if (functionBlock is StandartFB)
                return StandardFBPref+ Transliter.Translite(functionBlock.Name);
            return Transliter.Translite(functionBlock.Name);
        }

        public string TranslateValue(FunctionBlock functionBlock, object o)
        {
            // Builds a constructor call with an object literal of initial values, e.g. "Name({a:1,
            // b:2, }) ". Only inputs and in-outs may be set this way.
            StringBuilder Init = new StringBuilder(NewFB(functionBlock));
            Init.Append("({");
            // The object is expected to be a dictionary of field name to Value. Each name is
            // looked up among the inputs, then the in-outs. A name found in neither throws
            // SemanticErrorMessage.
            foreach (var member in ((IDictionary<string, Value>)(o)))
            {
                if (!functionBlock.InputParams.TryGetValue(member.Key, out var varInit))
                    if (!functionBlock.InputOutputParams.TryGetValue(member.Key, out varInit))
                    {
                    throw new SemanticErrorMessage(null, null, "Не найдено поле {0} у {1}", member.Key, functionBlock.Name);
                    }
                // Each value is cast by the type printer of the field's declared type. A trailing
                // ", " is left before the closing brace.
                Init.Append(TransliteField(member.Key) + ":" + ((IExpression)varInit).CheckOp().TypePrinter.CastExpression(member.Value) + ", ");
            }
            Init.Append("}) ");
            return Init.ToString();
        }

        protected virtual string TransliteField(string field)
        {
            return Transliter.Translite(field);
        }

        public string Assign(FunctionBlock functionBlock, IVariable variable, IExpression expression)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new instance through NewFB and assigns it to the variable through
        /// SimpleAssign.
        /// </summary>
        public string Init(FunctionBlock functionBlock, IVar var)
        {
            Transliter.Translite(var.Name);
            string varInit = String.Format(" new {0}()", NewFB(functionBlock));
            return Assign(functionBlock, (IVariable)var, varInit);
        }

        public string Assign(FunctionBlock functionBlock, IVariable variable, string expression)
        {
            return AssigmentTranslator.SimpleAssign(variable, expression);
        }

        /// <summary>
        /// BOOL and string initial values go through the type printer's CastExpression. All other
        /// types are const-cast to the variable's type and then translated.
        /// </summary>
        private object Translate(IVar Var)
        {
            if (Var.Type != ElementaryType.BOOL && !(Var.Type is StringType))
            {
                return Var.Init.ConstCast(Var.Type).ExpressionTranslator.Translate();
            }
            return Var.Type.TypePrinter.CastExpression(Var.Init);
        }
    }
}
