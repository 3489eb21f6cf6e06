/*
 * Generates the Lua text for a function-block type and for values of that type. DeclareType is the
 * entry point. It resets temporary-variable and saver state and writes the type's metadata once.
 * It then appends the class with __init, __call, __get and __set, and finally lets subclasses
 * declare nested programs. All output goes to the current code generator's FileStructure, and the
 * generator's DeclaredTypes set stops metadata from being written twice. Virtual hooks let the
 * alarm, class, scale and standard printers change parts of the output without repeating the
 * pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using STtoLua.StatementTranslators;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.SFC;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace STtoLua.FunctionBlocks
{
    /// <inheritdoc />
    public class FunctionBlockPrinter : IStaticFunctionBlockPrinter
    {
        /// <summary>
        /// Prefix for instance fields in the generated Lua, used by the class printer for its
        /// self.&lt;program&gt; assignments.
        /// </summary>
        public const string SelfStr = "self.";

        /// <summary>
        /// Получить печать типов фунциональных блоков на Луа
        /// </summary>
        public static FunctionBlockPrinter GetFunctionBlockPrinter { get; }

        protected FunctionBlockPrinter() { }

        //инициализация
        static FunctionBlockPrinter()
        {
            GetFunctionBlockPrinter = new FunctionBlockPrinter();
        }

        

        #region IFunctionBlockPrinter

        /// <summary>
        /// Декларация типа функционального блока в коде на Луа
        /// </summary>
        public void DeclareType(FunctionBlock functionBlock, int startLine, int endLine)
        {
            // Temporary-variable and saver state is reset before any code for this block is
            // generated, because __call below prints the temporary structure init.
            StatementManager.CurrentManager.ResetTempVar();
            STtoLua.VarTranslators.VarTranslators.GetVarTranslators.ResetSavers();
            // Metadata is written before the class, so TYPES.Names.<name> appears ahead of the
            // class code. A block already in DeclaredTypes skips this step.
            CreateMetadata(functionBlock);

            var fbName = Transliter.Translite(functionBlock.Name);
            CreateInit(functionBlock, fbName);
            CreateFbCall(fbName, functionBlock);
            CreateGetSet(fbName);

            // печатаем декларацию программ из ГПЗУ
            STtoLua.VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(STtoLua.VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.None);
            // Runs with visibility None, replacing the FB visibility that CreateInit switched to.
            CreateProgramDeclarations(functionBlock);

            // Only DefaultProgram blocks are recorded in the generator's DefinitePrograms list.
            if (functionBlock is DefaultProgram progBlock)
            {
                LuaCodeGenerator.Current.DefinitePrograms.Add(progBlock);
            }
        }

        /// <summary>
        /// Создает __call функцию в коде на луа
        /// </summary>
        private void CreateFbCall(string fbName, FunctionBlock functionBlock)
        {
            // собираем конструктор
            FileStructure.Append("function " + fbName + ":__call()\n");
            // The temp structure line and the two locals open every __call body, ahead of the
            // translated statements.
            FileStructure.Append("  " + StatementManager.GetTempStructureInit() + "\n");
            FileStructure.Append("  local __TempValueEnO, TRASH;\n");

            // печать вызова функциональных блоков
            if (functionBlock.FunctionBlockBody != null)
            {
                // The return value of Translate is not used here. A block without a body gets a
                // __call holding only the prologue and end.
                functionBlock.FunctionBlockBody.StatementTranslator.Translate();
            }
            FileStructure.Append("end;\n\n");
        }

        /// <summary>
        /// Создает __get и __set функции в коде на луа
        /// </summary>
        private void CreateGetSet(string fbName)
        {
            StringBuilder o = new StringBuilder();
            o.Append("function " + fbName + ":__get(name) ");
                // __get hides the __VarValues table itself: asking for that name returns nil, and
                // any other name reads from the table.
                o.Append("if name ~= '__VarValues' then return self.__VarValues[name] else return nil end ");
            o.AppendLine("end; ");
            
            o.Append("function " + fbName + ":__set(name,value) ");
                // __set changes only names already present in __VarValues and then returns true.
                // Unknown names, and __VarValues itself, return false, and a name whose value is
                // nil counts as unknown. Example: __set('x', 1) with __VarValues.x == nil returns
                // false.
                o.Append("if name ~= '__VarValues' and self.__VarValues[name] ~= nil then self.__VarValues[name] = value; return true else return false end ");
            o.Append("end;\n\n");

            FileStructure.Append(o.ToString());
        }

        protected virtual void CreateProgramDeclarations(FunctionBlock functionBlock)
        {
        }

        /// <summary>
        /// Создает __init функцию в коде на луа
        /// </summary>
        private void CreateInit(FunctionBlock functionBlock, string fbName)
        {
            // The class is created first and __init after it. Visibility switches to FB before the
            // DeclareProperty calls print the fields.
            FileStructure.Append(fbName + " = class." + fbName + "() ");

            STtoLua.VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(STtoLua.VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.FB);
            FileStructure.Append("\nfunction " + fbName + ":__init(init) \n");
            FileStructure.Append("self.__VarValues = {} ");

            // DeclareProperty is called group by group in this order: inputs, outputs, in-outs,
            // temps, locals, externals.
            foreach (IVar prop in functionBlock.InputParams.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }
            foreach (IVar prop in functionBlock.OutputParams.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }
            foreach (IVar prop in functionBlock.InputOutputParams.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }
            foreach (IVar prop in functionBlock.TempVars.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }
            foreach (IVar prop in functionBlock.LocalVars.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }
            foreach (IVar prop in functionBlock.ExternalVars.Values)
            {
                ((IVarPrinter)(prop.VarTranslator)).DeclareProperty();
            }

            // Program instances and SFC fields are printed after all variable groups, just before
            // __init is closed.
            CreateProgramInit(functionBlock);
            foreach (SFCStatement var in functionBlock.SFCStatements)
            {
                var.SFCStatementTranslator.DeclareField();
            }

            FileStructure.Append("end; \n");
        }

        /// <summary>
        /// Создает метаинформацию функционального блока в коде на луа
        /// </summary>
        private void CreateMetadata(FunctionBlock functionBlock)
        {
            // This guard means metadata is written once per block, even though TranslatedType may
            // call this method many times.
            if (LuaCodeGenerator.Current.DeclaredTypes.Contains(functionBlock))
            {
                return;
            }

            var fbName = Transliter.Translite(functionBlock.Name);
            // метадата
            var metadata = new StringBuilder();
            metadata.Append("{ ");
            metadata.AppendFormat("Name = '{0}', ", fbName);
            // Hash is the string hash of the untransliterated name, while Name holds the
            // transliterated one.
            metadata.AppendFormat("Hash = {0}, ", functionBlock.Name.GetHashCode());
            metadata.Append("Vars = {");
            metadata.AppendLine();
            // добавляем входные, локальные и выходные параметры
            foreach (var var in functionBlock.InputParams.Values
                                .Union(functionBlock.OutputParams.Values)
                                .Union(functionBlock.LocalVars.Values)
                                .Union(functionBlock.InputOutputParams.Values))
            {
                metadata.Append(CreateVarMetadata(var));
            }
            // добавляем шаги функционального блока
            foreach (var step in functionBlock.SFCStatements.OfType<Step>())
            {
                // The doubled brace is a literal { in AppendFormat. Each step entry is closed by
                // the AppendLine below.
                metadata.AppendFormat("{0} = {{", Transliter.Translite(step.Name));
                metadata.AppendFormat("Hash = {0}, ", step.Name.GetHashCode());
                metadata.Append("Type = TYPES.StandardStruct.SFCStep, ");
                // Steps are always retained; the value is printed as lowercase Lua text.
                metadata.AppendFormat("Retain = {0}, ", true.ToString().ToLower());
                metadata.AppendLine("}, ");
            }

            // для организации дополнительной работы в потомках (например, в печати программ классов)
            CreateAdditionalMetadataVars(functionBlock, metadata);

            // Closes the Vars table first, then the outer table opened at the start.
            metadata.Append("} } ");

            // собираем декларацию типа
            var className = GetMetadataType();
            // Example: block Fb with the default metadata type prints TYPES.Names.Fb =
            // FBMetadata({ Name = 'Fb', Hash = ..., Vars = {...} } ) followed by a blank line.
            FileStructure.Append(string.Format("TYPES.Names.{0} = {1}({2}) \n\n", fbName, className, metadata));

            // запоминаем факт декларации
            LuaCodeGenerator.Current.DeclaredTypes.Add(functionBlock);

            //storages
            if(functionBlock is Program)
            {
                // Programs also get a retained storage entry in RETAIN.Vars that points at their
                // metadata type.
                FileStructure.AppendFormat("RETAIN.Vars.{0} = {{ Name = '{0}', Type = TYPES.Names.{0}, Hash = {1}, Retain = true }}\n\n", fbName, functionBlock.Name.GetHashCode());
            }
        }
        
        // для потомков
        protected virtual void CreateAdditionalMetadataVars(FunctionBlock functionBlock, StringBuilder metadata) {}

        /// <summary>
        /// Создает информацио о переменной
        /// </summary>
        protected string CreateVarMetadata(IVar var)
        {
            StringBuilder mb = new StringBuilder();
            mb.Append(TransliteField(var.Name) +  " = {");
            mb.Append(string.Format("Hash = {0}, ", var.Name.GetHashCode()));
            // Edge variables are typed by their edge enum under TYPES.StandardFB, not through
            // their data type's printer.
            if (VarAs.Is<EdgeVar>(var))
            {
                mb.AppendFormat("Type = TYPES.StandardFB.{0}, ", VarAs.As<EdgeVar>(var).edgeEnum);
            }
            else
            {
                mb.AppendFormat("Type = {0}, ", var.Type.TypePrinter.TranslatedType());
            }
            // Retain is printed as true when the variable is declared RETAIN (RetainEnum.RETAIN)
            // and as false otherwise.
            mb.AppendFormat("Retain = {0}, ", (var.Retain == RetainEnum.RETAIN).ToString().ToLower());
            
            // Extra metadata text is inserted as is, after Retain and before the closing brace, so
            // it must already be valid Lua table fields.
            string metadata = var.Metadata;
            if(!string.IsNullOrEmpty(metadata))
            {
                mb.Append(metadata);
            }
            mb.AppendLine("}, ");
            return mb.ToString();
        }

        /// <summary>
        /// Создает код на луа инициализации свойств
        /// </summary>
        protected virtual void CreateProgramInit(FunctionBlock functionBlock)
        {
        }

        /// <summary>
        /// Получить имя стандартного типа метаданных функционального блока
        /// </summary>
        protected virtual string GetMetadataType()
        {
            return "FBMetadata";
        }

        /// <summary>
        /// Получить метаданные переменных из программ внутри ГПЗУ у класса или возвращает пустую строку
        /// </summary>
        protected virtual string GetProgramMetadata(FunctionBlock functionBlock)
        {
            return String.Empty;
        }

        /// <summary>
        /// <see cref="FileStructure"/>
        /// </summary>
        protected FileStructure FileStructure => TranslatorST.Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        #endregion

        /// <inheritdoc />
        public string DeclareType(FunctionBlock functionBlock)
        {
            // Only the void overload that takes line numbers is implemented, and this string form
            // throws.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string CastExpression(FunctionBlock functionBlock, IExpression expression)
        {
            return expression.ExpressionTranslator.Translate();
        }

        /// <inheritdoc />
        public virtual string TranslatedType(FunctionBlock functionBlock)
        {
            // Referencing the type writes its metadata on first use. Later calls only return the
            // name.
            CreateMetadata(functionBlock);
            return "TYPES.Names." + Transliter.Translite(functionBlock.Name);
        }
        
        protected virtual string NewFB(FunctionBlock functionBlock)
        {
            return Transliter.Translite(functionBlock.Name); 
        }

        /// <inheritdoc />
        public virtual string TranslateValue(FunctionBlock functionBlock, object o)
        {
            // The value object must be a Dictionary<string, Value> mapping field names to values,
            // and any other type fails the cast.
            StringBuilder i = new StringBuilder(NewFB(functionBlock));

            i.Append("({");
            foreach (var pair in (Dictionary<string, Value>)o)
            {
                IVar var;
                // Only input and in-out parameters can be set in a literal, and any other key
                // throws a semantic error.
                if (!functionBlock.InputParams.TryGetValue(pair.Key, out var) &&
                    !functionBlock.InputOutputParams.TryGetValue(pair.Key, out var))
                    throw new SemanticErrorMessage(null, null,
                        "Не найдено поле {0} у {1}", pair.Key, functionBlock.Name);

                // Example: for block Fb and {A: 5} the result is Fb({A=<5 cast by A's type
                // printer>, }) followed by a space.
                i.Append(TransliteField(pair.Key) + "=" + var.CheckOp().TypePrinter.CastExpression(pair.Value) + ", ");
                
            }
            i.Append("}) ");

            return i.ToString();
        }

        protected virtual string TransliteField(string field)
        {
            return Transliter.Translite(field);
        }

        // вычисляем для полей нуждающихся выражений
        #region IValueTranslator
        /// <inheritdoc />
        public string Assign(FunctionBlock functionBlock, IVariable variable, IExpression expression)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string Init(FunctionBlock functionBlock, IVar var)
        {
            string name = Transliter.Translite(var.Name);
            // External variables take their init expression unchanged. Others print init.x ~= nil
            // and <NewFB>(init.x) or <default>: a passed-in value wins when present, otherwise the
            // declared init cast to the variable's type is used. By Lua's and/or rule, a false or
            // nil constructor result also falls back to the default.
            string val = var.Access == AccessEnum.External ?
                    var.Init.ExpressionTranslator.Translate() :
                        "init." + name + " ~= nil and " + NewFB(functionBlock) + "(init." + name + ") or " + var.Init.ConstCast(var.Type).ExpressionTranslator.Translate();

            // Uses the string overload of Assign, because the IExpression overload throws.
            return Assign(functionBlock, var, val)+";";
        }

        #endregion

        public string Assign(FunctionBlock functionBlock, IVariable variable, string expression)
        {
            // Delegates to the simple assignment translator, and the block argument plays no part
            // in the result.
            return AssigmentTranslator.SimpleAssign(variable, expression);
        }
    }
}
