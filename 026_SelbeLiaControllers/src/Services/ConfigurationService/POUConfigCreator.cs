/*
 * Turns the parsed ST programs of one controller task into Lua code and a binary block stored on
 * an FBConfig, and registers the pins through which outside parties read and write the task's
 * variables. Compile takes the parser state and renames its MAIN program. It then runs
 * GenerateCode, which tags declarations with their project items and translates everything to Lua.
 * GenerateCode also appends a Get or Set Lua method for each variable needing outside access,
 * recording it in Inputs or Outputs with the pin index from AddFBPin. The same pass collects
 * RETAIN.VarIDs entries, to which AddExternalReferencedItem can add only after GenerateCode has
 * run. GenerateStream comes last and packs the program name, both pin index lists and the Lua text
 * into FBConfig.DataBytes; GetDataType maps project value types to ST types and caches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Controllers.Configuration;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using AlvaVio.Framework.SelbeLia;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using SelbeLiaLib;
using STtoLua;
using STtoLua.VarTranslators;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Variables;
using TranslatorST.Var;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    public class POUConfigCreator
    {
        /// <summary>
        /// Links one ST variable to the project item it represents and to the pin index it
        /// received; an instance sits in Inputs or Outputs, and AddPouOutput and
        /// AddPouStructureOutput put the same instance in both lists.
        /// </summary>
        public class VarInfo
        {
            /// <summary>
            /// Pin index returned by FBConfig.AddFBPin; it becomes the number in the generated
            /// GetN/SetN Lua method names and is written to the binary stream as a ushort, so only
            /// its low 16 bits are kept there.
            /// </summary>
            public int Index;
            public IVariable Var;
            private ItemInstance _item;
            /// <summary>
            /// Set together with VarRefName only for POU parameters; used to find the item under
            /// the parent POU's project item when the declaration carries no Tag.
            /// </summary>
            public IFunctionBlockVar ParentPou;
            public string VarRefName;

            /// <summary>
            /// An item assigned through the setter wins; otherwise the item is resolved again on
            /// each read, and only variables implementing IDeclaration can resolve one.
            /// </summary>
            public ItemInstance Item
            {
                get
                {
                    if (_item != null)
                        return _item;

                    var decl = (Var as IDeclaration);
                    if (decl == null)
                        return null;

                    return GetItem();
                }
                set { _item = value; }
            }

            /// <summary>
            /// Reads the declaration's Tag first, which GenerateCode sets through CreateTags before
            /// any POU pin is added; failing that, it looks for VarRefName under the parent POU
            /// item's Parameters child, or directly under the parent item when that child is
            /// absent.
            /// </summary>
            private ItemInstance GetItem()
            {
                Func<IDeclaration, ItemInstance> item = decl => (ItemInstance)decl.Tag;

                var result = item((Var as IDeclaration));
                if (result != null)
                    return result;

                if (ParentPou == null)
                    return null;

                var parentItem = item(ParentPou);
                var varInstances = parentItem.FindChildByRefName("Parameters") ?? parentItem;

                return varInstances.FindChildByRefName(VarRefName);
            }
        }

        /// <summary>
        /// Pins the task writes into through Set methods and reads from through Get methods;
        /// GenerateCode clears both, and GenerateStream writes their Index values in list order.
        /// </summary>
        public readonly List<VarInfo> Inputs = new List<VarInfo>();
        public readonly List<VarInfo> Outputs = new List<VarInfo>();
        /// <summary>
        /// Names of function blocks found as ExternalFB in the parser's current namespace, appended
        /// by Compile.
        /// </summary>
        public readonly List<string> ExternalFBs = new List<string>();
        /// <summary>
        /// Item IDs already handled by AddExternalReferencedItem, so each ID gets at most one
        /// RETAIN.VarIDs entry from there.
        /// </summary>
        private readonly HashSet<long> AssociatedVarIDs = new HashSet<long>();
        private const bool GenerateVMCode = false;
        private readonly ControllerConfigurationService _controllerConfigurationService;
        private readonly POUTaskConfig _pouTaskConfig;
        public readonly FBConfig FBConfig;
        public string TranslatedLUACode;
        public Program MainProgram;
        private readonly string MainProgramName;
        /// <summary>
        /// Field accessors of a structured system parameter; GetStructureVariable returns one only
        /// when a Value field exists, while Quality and SourceTime may be null.
        /// </summary>
        private class SystemParamStructure
        {
            public IVariable Value { get; set; }
            public IVariable Quality { get; set; }
            public IVariable SourceTime { get; set; }
        }

        /// <summary>
        /// Lua statements filling RETAIN.VarIDs; null until GenerateCode runs, which is how
        /// AddExternalReferencedItem tells that no compile has happened yet.
        /// </summary>
        private StringBuilder AssociatedVars;

        /// <summary>
        /// Builds the main program name from the task item's full name with dots turned into
        /// underscores, passed through Transliter.Translite and suffixed with Main_Program; the
        /// FBConfig gets the task item's Id as a 32-bit ItemId.
        /// </summary>
        public POUConfigCreator(ControllerConfigurationService controllerConfigurationService, global::Controllers.Configuration.TaskConfig task, POUTaskConfig pouTaskConfig, string code)
        {
            _controllerConfigurationService = controllerConfigurationService;
            _pouTaskConfig = pouTaskConfig;
            FBConfig = new FBConfig(task, 115) { ItemId = (int)pouTaskConfig.TaskItem.Id };
            CodeST = code;

            MainProgramName = Transliter.Translite(_pouTaskConfig.TaskItem.FullName.Replace('.', '_')) + "Main_Program";
        }

        private ErrorCollection _errors;
        private CodeGenerator _codeGenerator;
        

        /// <summary>
        /// Entry point: the parser state must already hold a program named MAIN, which is renamed
        /// to MainProgramName before code generation so the Lua output and MainProgramVar agree;
        /// the passed error collection is kept for the later steps.
        /// </summary>
        public void Compile(ParserStateClass parserState, ErrorCollection errors, IResolver mainResolver)
        {
            _errors = errors;

            if (parserState == null)
                throw new InvalidOperationException("internalForm == null");

            if (!parserState.DefinitePrograms.ContainsKey("MAIN"))
                throw new InvalidOperationException("Нет POU для старта");

            MainProgram = parserState.DefinitePrograms["MAIN"];
            MainProgram.SetName(MainProgramName);

            try
            {
                // The resolver is installed before GenerateCode and AddExternalFB run, since both
                // work on the parser state.
                parserState.SetResolver(mainResolver);

                GenerateCode(parserState);
                AddExternalFB(parserState);
            }
            finally
            {
                //выполняем в блоке finally из-за того, что исходный resolver еще будет нужен
                parserState.SetResolver(null);
            }
        }

        /// <summary>
        /// Picks the function blocks of the current namespace whose definition is an ExternalFB and
        /// appends their names to ExternalFBs.
        /// </summary>
        private void AddExternalFB(ParserStateClass parserState)
        {
            var notfoundFbs = parserState.CurrentNamespace.DefiniteFunctionBlocks;

            foreach (var externalFb in notfoundFbs.Where(externalFb => externalFb.Value is ExternalFB))
                ExternalFBs.Add(externalFb.Value.Name);
        }

        /// <summary>
        /// Call after Compile and after any AddExternalReferencedItem calls: it finishes
        /// TranslatedLUACode and packs the result into FBConfig.DataBytes.
        /// </summary>
        public void GenerateStream()
        {
            // Pending lines in the code generator's file structure are appended once and then
            // cleared, so they are not emitted again.
            if (_codeGenerator?.FileStructure != null)
                if (_codeGenerator.FileStructure.LineCount > 0)
                {
                    TranslatedLUACode += _codeGenerator.FileStructure.ToFile();
                    _codeGenerator.FileStructure.Clear();
                }

            // Wraps the collected RETAIN.VarIDs assignments in a Lua function CreateVarIDs and
            // calls it right after the definition, so the IDs are filled when the chunk loads.
            if (AssociatedVars != null)
            {
                TranslatedLUACode += "function CreateVarIDs()\n";
                TranslatedLUACode += AssociatedVars.ToString();
                TranslatedLUACode += "\n end;\n CreateVarIDs();";
            }

            // Layout, little-endian as BinaryWriter writes it: ushort name length including a
            // trailing zero byte, the name in code page 866, ushort input count and each input
            // Index as ushort, the same for outputs, then an int32 Lua byte count and the Lua text
            // in code page 1251. A 17-byte name gives a first field of 18.
            var binCode = new MemoryStream();
            using (var binstr = new BinaryWriter(binCode))
            {
                var enc = Encoding.GetEncoding(866);
                var len = enc.GetByteCount(MainProgramVar);
                var bytes = new byte[len + 1];
                enc.GetBytes(MainProgramVar, 0, MainProgramVar.Length, bytes, 0);
                bytes[len] = 0;
                binstr.Write((ushort)(len + 1));
                binstr.Write(bytes);

                var c = Inputs.Count;
                binstr.Write((ushort)c);
                foreach (var i in Inputs)
                    binstr.Write((ushort)i.Index);
                var d = Outputs.Count;
                binstr.Write((ushort)d);
                foreach (var o in Outputs)
                    binstr.Write((ushort)o.Index);

                var luaCode = new MemoryStream();
                // Without Lua text a zero length is still written, keeping the layout fixed;
                // otherwise the same text is also stored as the task's metadata.
                if (TranslatedLUACode != null)
                {
                    var luaCodeBinary = Encoding.GetEncoding(1251).GetBytes(TranslatedLUACode);
                    luaCode.Write(luaCodeBinary, 0, luaCodeBinary.Length);
                    FBConfig.Task.TaskMetadata = TranslatedLUACode;
                }
                binstr.Write((int)luaCode.Length);
                binstr.Write(luaCode.ToArray());
            }

            FBConfig.DataBytes = binCode.ToArray();
        }

        public string CodeST { get; set; }


        /// <summary>
        /// Name of the Lua table the main program instance is assigned to; every generated Get/Set
        /// function is a method on it.
        /// </summary>
        private string MainProgramVar => "Var" + MainProgramName;

        /// <summary>
        /// Emits a Lua method GetN returning value, quality and source time, with 0 for a missing
        /// quality or time. For id 3 and a variable x without extras the text is function
        /// VarName:Get3() return x,0,0 end.
        /// </summary>
        private string CreateGetOutput(int id, IVariable var, IVariable varQuality, IVariable varTime = null)
        {
            // Date-like values other than TIME_OF_DAY are turned into a number with
            // FILETIME.TimeToDouble, the reverse of FILETIME.NewTimeFromDouble used on the Set
            // side.
            var source = var.CheckOp().IsDerivedFrom(ElementaryType.ANY_DATE) && !var.CheckOp().IsDerivedFrom(ElementaryType.TIME_OF_DAY)
                ? $"FILETIME.TimeToDouble({var.VariableTranslator.Translate()})"
                : var.VariableTranslator.Translate();
            var source2 = varQuality == null ? "0" : varQuality.VariableTranslator.Translate();
            var source3 = varTime == null ? "0" : varTime.VariableTranslator.Translate();
            return
                $"function {MainProgramVar}:Get{id}() return {source},{source2},{source3} end";
        }



       /// <summary>
       /// Emits a Lua method SetN(value, quality, time) that assigns the value through
       /// VarInitAssig.Assign and, when given, the quality and time variables from the quality and
       /// time arguments; absent parts become empty strings.
       /// </summary>
       private string CreateSetInput(int id, IVariable var,string fieldName , AdapterUtils.DataLink source = null, IVariable varQuality = null,IVariable varTime = null)
        {
            var dataToSetTarget = VarInitAssig.Assign(var.VariableTranslator, GetAssignStatementValue(var, fieldName, source));
            var quality = varQuality == null ? string.Empty : VarInitAssig.Assign(varQuality.VariableTranslator, GetAssignStatementValue(varQuality, "StatusCode"));
            var sourceTime = varTime == null ? string.Empty : VarInitAssig.Assign(varTime.VariableTranslator, GetAssignStatementValue(varTime, "SourceTime"));

            return $"function {MainProgramVar}:Set{id}(value, quality, time) {dataToSetTarget} {quality} {sourceTime} end";
        }

        /// <summary>
        /// Chooses the right side of a Set assignment: the field names StatusCode and SourceTime
        /// map to the quality and time parameters, and any other name, including null, to value
        /// with a conversion picked from the target type.
        /// </summary>
        private static string GetAssignStatementValue(IVariable var, string fieldName, AdapterUtils.DataLink source = null)
        {
            if (fieldName == "StatusCode")
                return "quality";

            if (fieldName == "SourceTime")
                return "time";

            var targetType = var.CheckOp();
            // The bool source check runs first, so a BOOL source feeding any non-BOOL target, even
            // a date type, becomes BOOL_TO_BYTE.
            if (source != null && IsNeededConvertationFromBool(source, targetType))
            {
                return "StandardFunctions.BOOL_TO_BYTE(value)";
            }
            if (targetType.IsDerivedFrom(ElementaryType.ANY_DATE) && !targetType.IsDerivedFrom(ElementaryType.TIME_OF_DAY))
            {
                return "FILETIME.NewTimeFromDouble(value)";
            }
            // Only an exact BOOL target is wrapped in TO_BOOL; all other types take value
            // unchanged.
            if (targetType == ElementaryType.BOOL)
            {
                return "StandardFunctions.TO_BOOL(value)";
            }
            return "value";
        }

        /// <summary>
        /// Looks at the link's item itself when the field is Value and at its VarItem otherwise;
        /// BOOL is matched case-insensitively, SYSTEM_BOOL_PARAM only exactly, and the target must
        /// not be BOOL.
        /// </summary>
        private static bool IsNeededConvertationFromBool(AdapterUtils.DataLink source, IType targetType)
        {
            var sourceItem = source.FieldNameWithoutDot == "Value" ? source.Item : source.VarItem;
            var sourceValueTypeName = sourceItem.GetService<ValueTypeService>().ValueTypeString;
	        return (sourceValueTypeName.ToUpper() == "BOOL" || sourceValueTypeName == "SYSTEM_BOOL_PARAM") && (targetType != ElementaryType.BOOL);
        }

      
        /// <summary>
        /// An input needs a pin when another task references the item forward; with no source or a
        /// source in this task, only window references from another controller count; a source in
        /// another task always needs one.
        /// </summary>
        bool HasExternalReferencesForInput(ItemInstance varItem, ItemInstance source)
        {
            if (AdapterUtils.GetReferencesFromOtherTask(varItem, _pouTaskConfig.Config, LinkDirection.Forward).Any())
                return true;
            if (source == null || AdapterUtils.CheckSameTask(_pouTaskConfig.Config, source, varItem))
            {
                return AdapterUtils.GetWindowReferencesFromOtherController(varItem, _pouTaskConfig.Config).Any();
            }
            return true;
        }

        /// <summary>
        /// An output needs a pin when another task links to or from the item, or another controller
        /// has window references to it.
        /// </summary>
        bool HasExternalReferencesForOutput(ItemInstance varItem)
        {
            return AdapterUtils.GetReferencesFromOtherTask(varItem, _pouTaskConfig.Config, LinkDirection.Forward).Any() ||
                   AdapterUtils.GetReferencesFromOtherTask(varItem, _pouTaskConfig.Config, LinkDirection.Backward).Any() ||
                AdapterUtils.GetWindowReferencesFromOtherController(varItem, _pouTaskConfig.Config).Any();
        }

        /// <summary>
        /// Resets Inputs, Outputs and AssociatedVars, so each compile starts fresh. It first tags
        /// parameter declarations and attaches ReadLink/WriteLink metadata, then translates the
        /// parser state to Lua, and afterwards appends the Get/Set methods for POU parameters,
        /// controller and referenced items, and external links, in that order.
        /// </summary>
        private void GenerateCode(ParserStateClass internalForm)
        {
            _codeGenerator = LuaSettings.GetTranslationSettings.CreateCodeGenerator();

            Inputs.Clear();
            Outputs.Clear();
            AssociatedVars = new StringBuilder();
            // The main program's Tag must be its project item because the loops below cast each
            // program's Tag to ItemInstance.
            MainProgram.Tag = POUTaskConfig.MainProgramItem;

            var programs = POUConfigCreatorHlp.GetProgramsAndObjectsFB(MainProgram, _pouTaskConfig.TaskItem.ProjectInstance);


            // The main program is placed first so its parameters are handled before those of other
            // programs and object function blocks.
            programs.Insert(0, MainProgram);
            foreach (var prg in programs)
            {
                var pou = (FunctionBlock)prg.Type;
                var pouInstance = (ItemInstance)prg.Tag;

                // Every POU is registered with VMInfo, including declarations and invalid
                // instances that the check below skips.
                _pouTaskConfig.Config.VMInfo.AddPouInfo((FunctionBlock) pou, pouInstance, _pouTaskConfig.TaskIndex,_pouTaskConfig.TaskItem.ProjectInstance );

                // Only valid, non-declaration instances get tags and link metadata; for the rest
                // the parameter declarations keep whatever Tag they had.
                if (pouInstance.IsValid && !CompileHelper.IsDeclaration(pouInstance))
                {
                    foreach (var input in pou.InputParams.Values)
                    {
                        // CreateTags stores the item on the declaration's Tag, which VarInfo.Item
                        // later reads in AddPouInput and the other POU helpers.
                        var attr = CreateTags(input, pouInstance);

                        if (attr != null)
                        {
                            // Only the first item found along backward data links is used.
                            var source =
                                AdapterUtils.FollowDataLinks(_pouTaskConfig.Config, attr, LinkDirection.Backward,  AdapterUtils.FollowDataLinksChecks.CheckAll).FirstOrDefault();

                            if (source != null)
                            {
                                var isSourceStructField = source.Item.ItemType.Is(SchemeTypes.StructField);
                                // When the link ends at a structure field, the link ID is the
                                // owning structure's ID and the transliterated field name goes
                                // into ReadLinkPath.
                                var sourceItemIdDataLink = isSourceStructField ? source.Item.Parent.Id : source.Item.Id;
                                input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "ReadLink", sourceItemIdDataLink);
                                if(isSourceStructField)
                                    input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "ReadLinkPath", 
                                        STtoLua.Transliter.TransliteString(source.FieldNameWithoutDot));
                            }
                        }
                    }


                    foreach (var input in pou.OutputParams.Values)
                    {
                        var attr = CreateTags(input, pouInstance);

                        if (attr != null)
                        {
                            var output =
                                AdapterUtils.FollowDataLinks(_pouTaskConfig.Config, attr, LinkDirection.Forward, AdapterUtils.FollowDataLinksChecks.CheckAll).FirstOrDefault();

                            if (output != null)
                            {
                                var isOutputStructField = output.Item.ItemType.Is(SchemeTypes.StructField);
                                var sourceOutputIdDataLink = isOutputStructField ? output.Item.Parent.Id : output.Item.Id;
                                input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "WriteLink", sourceOutputIdDataLink);
                                if (isOutputStructField)
                                    input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "WriteLinkPath", 
                                        STtoLua.Transliter.TransliteString(output.FieldNameWithoutDot));
                            }
                        }
                    }

                    foreach (var input in pou.InputOutputParams.Values)
                    {
                        var attr = CreateTags(input, pouInstance);

                        if (attr != null)
                        {
                            // An in-out parameter uses the same backward source for both ReadLink
                            // and WriteLink; forward links are not followed for it.
                            var source =
                                AdapterUtils.FollowDataLinks(_pouTaskConfig.Config, attr, LinkDirection.Backward, AdapterUtils.FollowDataLinksChecks.CheckAll).FirstOrDefault();

                            if (source != null)
                            {
                                var isSourceStructField = source.Item.ItemType.Is(SchemeTypes.StructField);
                                var sourceItemIdDataLink = isSourceStructField ? source.Item.Parent.Id : source.Item.Id;

                                input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "ReadLink", sourceItemIdDataLink);
                                input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "WriteLink", sourceItemIdDataLink);
                                if (isSourceStructField)
                                {
                                    input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "ReadLinkPath", 
                                        STtoLua.Transliter.TransliteString(source.FieldNameWithoutDot));
                                    input.Metadata = TranslatorUtils.CombineMetadata(input.Metadata, "WriteLinkPath", 
                                    STtoLua.Transliter.TransliteString(source.FieldNameWithoutDot));
                                }
                                    
                            }
                        }
                    }
                }
            }          
            
            
            // The translated program text comes first, then MainProgramVar is bound to the main
            // program instance, and only after that the Get/Set methods defined on that table.
            var luaCodeBuilder = new StringBuilder(internalForm.Translate(_codeGenerator).ToString());
            luaCodeBuilder.AppendLine(MainProgramVar + "=" + MainProgram.Var.VarTranslator.Translate());
            foreach (var prg in programs)
            {
                var realPou = (FunctionBlock) prg.Type;
                var programVar = prg.FunctionBlock;

                // In-out parameters are in both this union and the output union below, so each
                // gets a Set and a Get method; arrays, strings and function-block typed parameters
                // are dropped by IsVisible.
                foreach (var input in realPou.InputParams.Values.Union(realPou.InputOutputParams.Values)
                    .Where(IsVisible))
                {
                    if (input.Type.Is<StructureType>())
                        AddPouStructureInput(input, prg, luaCodeBuilder);
                    else
                        AddPouInput(input, prg, luaCodeBuilder);
                }

                foreach (var output in realPou.OutputParams.Values.Union(realPou.InputOutputParams.Values)
                    .Where(IsVisible))
                {
                    if (output.Type.Is<StructureType>())
                        AddPouStructureOutput(output, prg, luaCodeBuilder);
                    else
                        AddPouOutput(output, prg, luaCodeBuilder);
                }

                // Only Program instances get their variables mapped into RETAIN.VarIDs; object
                // function blocks in the list do not.
                if (programVar is global::TranslatorST.FunctionBlocks.Program program)
                    AssociateVars(program);
            }

            // A controller parameter is associated only when a global variable with the name
            // GetAtrVar gives it exists in the parser state.
            var controllerProjectAttrs = _pouTaskConfig.Config.ControllerInstance.Childs
                .FirstOrDefault(c=> c.ItemType.Is(SelbeLiaTypes.ControllerParameters));

	        if (controllerProjectAttrs != null)
            {
                // Глобальные системные атрибуты проекта
                foreach (var item in controllerProjectAttrs.UngroupedChilds)
                {
                    var varName = CompilePOUHlp.GetAtrVar(item, true, true);
                    global::TranslatorST.Var.Var result;
                    if (internalForm.GlobalVars.TryGetValue(varName, out result))
                    {
                        AssociateVar(result, item);
                    }
                }

            }

            // Items referenced from outside the task become output pins with Get methods; entries
            // that do not map to a visible main-program or global variable are skipped.
            foreach (var item in _pouTaskConfig.ReferencedItems)
            {
                var attr = item.Key;
                var var = GetVariable(attr, internalForm);
                if (var == null)
                    continue;

                if (!IsVisible(var))
                    continue;
               
                (var as IDeclaration).Tag = attr;

                AdapterUtils.DataLink source = null;
                // A recorded external source means the value is written from elsewhere, so no
                // reaction input is added below.
                if(_pouTaskConfig.ItemToExternalSource.TryGetValue(attr, out var ourStructSource))
                    source = ourStructSource.Source;

                if (var.Type.Is<StructureType>())
                {
                    // Structured items are exposed through their Value field, with StatusCode and
                    // SourceTime when present; a structure without a Value child gets no pin.
                    var structVar = GetStructureVariable(attr, MainProgram.Var, var.Name);
                    if (structVar != null)
                    {
                        var info = new VarInfo { Var = structVar.Value, Item = attr };
                        Outputs.Add(info);
                        AddFBPin(info, true, source?.Item);
                        luaCodeBuilder.AppendLine(CreateGetOutput(info.Index, structVar.Value, structVar.Quality, structVar.SourceTime));
                        if (source == null)
                        {
                            // если не указан источник (связан с ФБ или существуют оконные/линейные ссылки из другого ПТК), то это не атрибут полностью рассчитанный на стороне целевого ПТК,
                            // поэтому будет нужна обратная реакция
                            var pin = FBConfig.Pins[info.Index];
                            var infoReaction = new VarInfo { Var = structVar.Value, Item = attr };
                            Inputs.Add(infoReaction);
                            // The reaction input gets its own index but the same IdTask, IdMS and
                            // type as the output pin, and no source pin.
                            infoReaction.Index = FBConfig.AddFBPin(pin.IdTask, pin.IdMS, pin.Type, default(PinIDInItem), -1);
                            luaCodeBuilder.AppendLine(CreateSetInput(infoReaction.Index, structVar.Value, null, null,
                                structVar.Quality, structVar.SourceTime));
                        }
                    }
                }
                else
                {
                    var info = new VarInfo { Var = var, Item = attr };
                    Outputs.Add(info);
                    AddFBPin(info, true, source?.Item);
                    // Both Get and Set reach the variable by name through the main program
                    // instance.
                    luaCodeBuilder.AppendLine(CreateGetOutput(info.Index, new AnyVarOfFunctionBlock(MainProgram.Var, var.Name), null));

                    if (source == null)
                    {
                        var pin = FBConfig.Pins[info.Index];
                        var infoReaction = new VarInfo { Var = var, Item = attr };
                        Inputs.Add(infoReaction);
                        infoReaction.Index = FBConfig.AddFBPin(pin.IdTask, pin.IdMS, pin.Type, default(PinIDInItem), -1);
                        luaCodeBuilder.AppendLine(CreateSetInput(infoReaction.Index, new AnyVarOfFunctionBlock(MainProgram.Var, var.Name), null,null, null, null));
                    }

                    // With incoming requests disabled, each recorded reference's source and target
                    // items are handed to AdapterUtils.AddWriteOtherPinIfNeed together with the
                    // error collection.
                    if (_pouTaskConfig.Config.DisableIncomingRequests)
                    {
                        foreach (var referencedItem in item.Value)
                        {
                            AdapterUtils.AddWriteOtherPinIfNeed(referencedItem.Source.Item, referencedItem.Target.Item,
                                _pouTaskConfig.Config, _errors);
                        }
                    }
                }
            }

            // Links from external sources become input pins with Set methods; a missing or
            // non-visible target variable is reported as an error on the target item and skipped.
            foreach (var linkInfo in _pouTaskConfig.ItemToExternalSource.Values)
            {
                var dest = linkInfo.Target;
                var destVarItem = dest.VarItem;

                var srcItem = dest.Item;
                var temp = GetVariable(destVarItem, internalForm);

                if (temp == null)
                {
                    _errors.AddError("Ошибка связи", srcItem, MessageType.Error, "SelbeLia.Program.POUType");
                    continue;
                }

                var source = linkInfo.Source;
                var srcAttr = source.VarItem;

                var srcVarItem = source.Item;
                if (!IsVisible(temp))
                {
                    _errors.AddError("Недопустимый тип данных для связи с " + srcVarItem.FullName, srcItem, MessageType.Error, "SelbeLia.Program.POUType");
                    continue;
	            }



                (temp as IDeclaration).Tag = destVarItem;

                var variable = new AnyVarOfFunctionBlock(MainProgram.Var, temp.Name) { Tag = destVarItem };
                // A whole structure as target needs a whole structure as source; its Value,
                // StatusCode and SourceTime children each become a separate input, and the child
                // name passed to CreateSetInput routes StatusCode to the quality argument and
                // SourceTime to the time argument.
                if (temp.Type.Is<StructureType>() && string.IsNullOrEmpty(dest.FieldName))
                {
                    if (!string.IsNullOrEmpty(source.FieldName))
                    {
                        _errors.AddError("Недопустимая связь с " + srcVarItem.FullName, srcItem, MessageType.Error, "SelbeLia.Program.POUType");
                        continue;
                    }

                    foreach (var refNameWithoutDot in destVarItem.UngroupedChilds)
                    {
                        if (refNameWithoutDot.DisplayName == "Value" ||
                            refNameWithoutDot.DisplayName == "StatusCode" ||
                            refNameWithoutDot.DisplayName == "SourceTime")
                        {
                            var info = new VarInfo { Var = new StructureVariable(variable, refNameWithoutDot.DisplayName), Item = destVarItem };
                            Inputs.Add(info);
                            AddFBPin(info, false, srcAttr);
                            luaCodeBuilder.AppendLine(CreateSetInput(info.Index, info.Var, refNameWithoutDot.DisplayName, source, null, null));
                        }
                    }
                }
                else
                {
                    string sourceFieldName = null;

                    if (!string.IsNullOrEmpty(source.FieldName))
                    {
                        var fieldNameWithoutDot = source.FieldNameWithoutDot;
                        // A single-field source may only be Value, StatusCode or SourceTime; a
                        // .Value source into an INT target gives a plain value assignment, while
                        // .StatusCode assigns from the quality argument.
                        if (fieldNameWithoutDot != "Value" && fieldNameWithoutDot != "StatusCode" && fieldNameWithoutDot != "SourceTime")
                        {
                            _errors.AddError("Недопустимая связь с " + srcVarItem.FullName, srcItem, MessageType.Error, "SelbeLia.Program.POUType");
                            continue;
                        }

                        sourceFieldName = fieldNameWithoutDot;
                    }

                    // With a target field name the Set writes that field of the main-program
                    // variable; otherwise it writes the variable itself.
                    var targetAndCheckFieldName = !string.IsNullOrEmpty(dest.FieldName) ? new VarInfo { Var = new StructureVariable(variable, dest.FieldNameWithoutDot), Item = srcItem } : new VarInfo { Var = variable, Item = srcItem };

                    var info = targetAndCheckFieldName;
                    Inputs.Add(info);
                    AddFBPin(info, false, srcAttr);
                    luaCodeBuilder.AppendLine(CreateSetInput(info.Index, info.Var, sourceFieldName, source));



                }
            }

            // The result replaces any earlier TranslatedLUACode; GenerateStream later appends to
            // it.
            TranslatedLUACode = luaCodeBuilder.ToString();
        }

        /// <summary>
        /// Adds a Set method for a POU input only when HasExternalReferencesForInput reports
        /// outside use; the connected source, moved up from a structure field to its owner, lets
        /// AddFBPin decide whether the pin reads another parameter.
        /// </summary>
        private void AddPouInput(IVar input, IFunctionBlockVar pouVar, StringBuilder luaCodeBuilder)
        {
            var info = new VarInfo { Var = input, ParentPou = pouVar, VarRefName = input.Name };
            var varItem = info.Item;
            var source = BaseCachedFormService.GetConnectedPout(varItem, _errors);

            if (!HasExternalReferencesForInput(varItem, source))
                return;

            Inputs.Add(info);
            if (source != null && source.ItemType.Is(SchemeTypes.StructField))
                source = source.Parent;
            AddFBPin(info, false, source, pouVar);
            luaCodeBuilder.AppendLine(CreateSetInput(info.Index, new AnyVarOfFunctionBlock(pouVar, input.Name), null, null, null, null));
        }

        /// <summary>
        /// An output without a resolved item is skipped. One VarInfo serves both directions: the
        /// same Index names the Get method and the Set method, so the output can also be written
        /// back.
        /// </summary>
        private void AddPouOutput(IVar output, IFunctionBlockVar pouVar, StringBuilder luaCodeBuilder)
        {
            var info = new VarInfo { Var = output, ParentPou = pouVar, VarRefName = output.Name };
            var varItem = info.Item;

            if (varItem == null)
                return;
            if (!HasExternalReferencesForOutput(varItem))
                return;

            Outputs.Add(info);
            AddFBPin(info, true, null, pouVar);
            luaCodeBuilder.AppendLine(CreateGetOutput(info.Index, new AnyVarOfFunctionBlock(pouVar, output.Name), null));
            Inputs.Add(info);
            luaCodeBuilder.AppendLine(CreateSetInput(info.Index, new AnyVarOfFunctionBlock(pouVar, output.Name), null, null, null, null));
        }

        /// <summary>
        /// The structure item's system attribute source is looked up once and used both for the
        /// reference check and as the pin source.
        /// </summary>
        private void AddPouStructureInput(IVar input, IFunctionBlockVar pouVar, StringBuilder luaCodeBuilder)
        {
            var info = new VarInfo { Var = input, ParentPou = pouVar, VarRefName = input.Name };
            var varItem = info.Item;

            var structVar = GetStructureVariable(varItem, pouVar, input.Name);
            if (structVar == null)
                return;

            var temp = new VarInfo { Var = structVar.Value, Item = varItem };
            var tempContinue = temp.Item;
            var attribute = SelbeLia.Scheme.Services.BaseCachedFormService.GetSystemAttrSource(tempContinue, _errors);
            if (!HasExternalReferencesForInput(tempContinue, attribute))
                return;

            Inputs.Add(temp);
            AddFBPin(temp,false, attribute, pouVar);
            luaCodeBuilder.AppendLine(CreateSetInput(temp.Index, structVar.Value, null, null, structVar.Quality, structVar.SourceTime));
        }

        private void AddPouStructureOutput(IVar output, IFunctionBlockVar pouVar, StringBuilder luaCodeBuilder)
        {
            var info = new VarInfo { Var = output, ParentPou = pouVar, VarRefName = output.Name };
            var varItem = info.Item;

            var structVar = GetStructureVariable(varItem, pouVar, output.Name);
            if (structVar == null)
                return;

            var temp = new VarInfo { Var = structVar.Value, Item = varItem };
            var tempContinue = temp.Item;
            // Either the structure item or its Value child having outside references is enough to
            // add the pin.
            var item = tempContinue.FindChildByRefName("Value");
            if (!HasExternalReferencesForOutput(tempContinue) &&
                !HasExternalReferencesForOutput(item))
                return;

            Outputs.Add(temp);
            AddFBPin(temp, true, null, pouVar);
            luaCodeBuilder.AppendLine(CreateGetOutput(temp.Index, structVar.Value, structVar.Quality, structVar.SourceTime));
            Inputs.Add(temp);

            luaCodeBuilder.AppendLine(CreateSetInput(temp.Index, structVar.Value, null,  null, structVar.Quality, structVar.SourceTime));
        }

        /// <summary>
        /// Builds accessors for the Value, StatusCode and SourceTime children of item on varName
        /// inside pouVar; a null item or a missing Value gives null, while the other two are just
        /// left null when absent.
        /// </summary>
        private static SystemParamStructure GetStructureVariable(ItemInstance item, IFunctionBlockVar pouVar, string varName)
        {
            IVariable GetItem(string name)
            {

                var itemExist = item?.FindChildByRefName(name);

                if (itemExist == null)
                    return null;

                var nameExist = new StructureVariable(new AnyVarOfFunctionBlock(pouVar, varName), name);
                return nameExist;
            }
            var value = GetItem("Value");
            if (value == null)
                return null;

            var quality = GetItem("StatusCode");
            var sourceTime = GetItem("SourceTime");

            return new SystemParamStructure { Value = value, Quality = quality, SourceTime = sourceTime };
        }

        /// <summary>
        /// Looks up the name CompilePOUHlp.GetAtrVar gives the item in the main program's locals
        /// before the parser's globals, so a local of the same name hides a global; returns null
        /// when neither has it.
        /// </summary>
        private IVar GetVariable(ItemInstance attr, ParserStateClass internalForm)
        {
            var varName = CompilePOUHlp.GetAtrVar(attr, true, AdapterUtils.IsGlobal(attr));
            IVar result;
            if (MainProgram.LocalVars.TryGetValue(varName, out result))
                return result;
            else if (internalForm.GlobalVars.ContainsKey(varName))
                return internalForm.GlobalVars[varName];
            
            return null;
        }

        /// <summary>
        /// Finds the project item for a parameter under the POU item and stores it on the
        /// declaration's Tag; returns null and leaves the Tag untouched when none is found, and
        /// throws for a null POU item.
        /// </summary>
        private ItemInstance CreateTags(IVar var, ItemInstance pouItem)
        {
            if (pouItem == null)
                throw new ArgumentNullException(nameof(pouItem));

            var itemVar = POUConfigCreatorHlp.GetVarinst(pouItem, var.Name, _pouTaskConfig.TaskItem.ProjectInstance);
            if (itemVar != null)
                (var as IDeclaration).Tag = itemVar;
            return itemVar;
        }

        /// <summary>
        /// Maps a program and, recursively, all its variables to project items under the program's
        /// Tag item.
        /// </summary>
        private void AssociateVars(global::TranslatorST.FunctionBlocks.Program program)
        {
            var programAttr = (ItemInstance)program.Tag;
            AssociateVar(program, programAttr);

            foreach (var var in program.GetAllVars())
                AssociateVars(programAttr, new AnyVarOfFunctionBlock(program, var.Name));
        }

        /// <summary>
        /// Depth-first: members of function-block types and program declarations of class types are
        /// associated before the variable itself; a variable with no matching item ends that
        /// branch.
        /// </summary>
        private void AssociateVars(ItemInstance parent, IVar fullPathVar)
        {
            var item = POUConfigCreatorHlp.GetVarinst(parent, fullPathVar.Name, _pouTaskConfig.TaskItem.ProjectInstance);

            if (item == null)
                return;

            if (fullPathVar.Type.Is<FunctionBlock>())
            {
                foreach (var var in fullPathVar.Type.As<FunctionBlock>().GetAllVars())
                    AssociateVars(item, new AnyVarOfFunctionBlock(fullPathVar, var.Name));
            }

            if (fullPathVar.Type.Is<ClassBlock>())
            {
                var classBlock = fullPathVar.Type.As<ClassBlock>();
                if (classBlock.ProgramDeclarations != null)
                {
                    foreach (var decl in classBlock.ProgramDeclarations)
                        AssociateVars(item, new AnyProgramOfClass(fullPathVar, decl.Name));
                }
            }
            AssociateVar(fullPathVar, item);
        }

        /// <summary>
        /// AddItemToVar on the task config decides whether this pair is taken; when it returns
        /// false nothing is emitted, otherwise a RETAIN.VarIDs entry lists the Lua path segments
        /// and the translated type.
        /// </summary>
        private void AssociateVar(IVar fullPathVar, ItemInstance varItem)
        {

            if (!_pouTaskConfig.AddItemToVar(varItem, fullPathVar)) 
                return;


            // Each path segment becomes a quoted string followed by a comma, so a.b gives 'a',
            // 'b', with a trailing comma that Lua table constructors accept.
            var path = fullPathVar.VarTranslator.Translate().Split('.')
                .Aggregate(string.Empty, (res, next) => res + " '" + next + "', ");

            var type = fullPathVar.Type.TypePrinter.TranslatedType();

            var expr = string.Format("RETAIN.VarIDs[{0}] = {{ names = {{ {1} }}, type={2} }}",
                varItem.Id, path, type);

            AssociatedVars.AppendLine(expr);
        }

        /// <summary>
        /// Arrays, strings and function-block instances are never exposed as pins or links.
        /// </summary>
        private static bool IsVisible(IVar var)
        {
            return !var.Type.Is<ArrayType>() && !var.Type.Is<StringType>() && !var.Type.Is<FunctionBlock>();
        }

        /// <summary>
        /// Registers a pin and stores its index in varInfo.Index; a variable whose type has no .NET
        /// mapping is only traced and gets no pin, keeping its previous Index.
        /// </summary>
        private void AddFBPin(VarInfo varInfo, bool output, ItemInstance source,
            IFunctionBlockVar pouVar = null)
        {
            var item = varInfo.Item;
            // A VarInfo without an item uses 0 as the item ID.
            var itemId = item == null ? 0 : (int)item.Id;

            object initialValue = null;
            var type = TranslatedType(varInfo.Var.CheckOp());
            if (type == null)
            {
                TimedTrace.WriteTimedAndShow("Попытка добавления элемента {0} в глобальный массив с недопустимым типом {1}", item?.FullNameWithId, varInfo.Var.CheckOp());
                return;
            }

            // The initial value comes first from the POU instance's initializer dictionary, keyed
            // by the variable's ToString text, and otherwise from the variable's own Init.
            if (pouVar?.Init != null && varInfo.Var is IVar var && pouVar.Init.Obj is Dictionary<string, Value> dict &&
                dict.TryGetValue(var.ToString(), out var value))
                initialValue = TranslatedValue(value, var.Type);
            if (initialValue == null && varInfo.Var is IVar localVar && localVar.Init != null)
                initialValue = TranslatedValue(localVar.Init, localVar.Type);

            PinIDInItem pinDest;
            // An input fed from the same controller takes its source's output pin as pin source;
            // outputs and unsourced inputs get a global pin of their own instead.
            if (!output && source != null && AdapterUtils.CheckSameController(source, _pouTaskConfig.TaskItem))
            {
                // если вход другого ПТК,то ID пина - это ID другого параметра
                var pinSrc = new PinIDInItem((int)source.Id, 0, PinTypes.PT_POUT, ItemPinType.Direct);
                if (source.ItemType.Is(SchemeTypes.Var))
                {
                    // For a Var source under an Object or Tag, a global pin with the source's
                    // name, .NET type and current value is created when the config has none for it
                    // yet.
                    if (source.FindParent(SelbeLiaTypes.Object) != null || source.FindParent(SelbeLiaTypes.Tag) != null)
                    {
                        var tr = FBConfig.Task.Config.FindPinForMSId(pinSrc);
                        if (tr == null)
                        {
                            var valueService = source.GetService<ValueTypeService>();
                            var  trService = FBConfig.Task.Config.AddGlobalPin(pinSrc, valueService.NetValueType, externalReference: true);
                            trService.Name = source.FullName;
                            trService.InitialValue = valueService.Value;
                        }
                    }
                }

                pinDest = new PinIDInItem((int)itemId, 0, PinTypes.PT_PIN, ItemPinType.Direct);
                varInfo.Index = FBConfig.AddFBPin(-1, pinDest, type, pinSrc, -1);
            }
            else
            {
                // The global pin is typed by the translated .NET type and named after the item
                // when there is one; the index from AddTaskPin is what the FB pin refers to.
                pinDest = new PinIDInItem((int)itemId, 0, output ? PinTypes.PT_POUT : PinTypes.PT_PIN, ItemPinType.Direct);
                var globalPinDef = FBConfig.Task.Config.AddGlobalPin(pinDest, type, externalReference: true);
                if (item != null)
                    globalPinDef.Name = item.FullName;
                globalPinDef.InitialValue = initialValue;
                var index = FBConfig.Task.AddTaskPin(globalPinDef, pinDest, output);
                varInfo.Index = FBConfig.AddFBPin(index, pinDest, type, default(PinIDInItem), -1);
            }
        }

        /// <summary>
        /// Enumerations are stored as byte, other data types through their elementary parent's
        /// name; anything not a DataType gives null, which AddFBPin treats as unsupported.
        /// </summary>
        private static Type TranslatedType(IType type)
        {
            if (type is DataType tr)
            {
                if (tr.Is<EnumeratedType>())
                    return typeof(byte);

                return DataTypesHelper.STtoType(tr.ElementaryParent.Name, true);
            }
            return null;
        }

        /// <summary>
        /// Converts an ST initial value for a pin. Enumerations become the byte index of the
        /// element name, or null when it is not an element; elements [Off, On] with value On give
        /// 1.
        /// </summary>
        private static object TranslatedValue(Value init, IType type)
        {
            if (init == null)
                return null;

            var value = init.Obj;

            if (type.Is<EnumeratedType>())
            {
                var enumeratedType = (EnumeratedType)type;
                var i = enumeratedType.Elements.IndexOf(value.ToString());
                return i >= 0
                    ? (byte)i
                    : (object)null;
            }

            // The BOOL test comes first, so a BOOL value goes through AsBool even if its type also
            // fits a later group. Durations become milliseconds (1.5 s gives 1500), dates OLE
            // Automation dates, integers Int32, reals double, bit strings UInt32; other types pass
            // through.
            if (type.IsDerivedFrom(ElementaryType.BOOL))
                value = init.AsBool()?.Obj;
            else if (type.IsDerivedFrom(ElementaryType.TIME) || type.IsDerivedFrom(ElementaryType.TIME_OF_DAY))
            {
                value = ((TimeSpan)value).TotalMilliseconds;
            }
            else if (type.IsDerivedFrom(ElementaryType.DATE) || type.IsDerivedFrom(ElementaryType.DATE_AND_TIME))
            {
                value = ((DateTime)value).ToOADate();
            }
            else if (type.IsDerivedFrom(ElementaryType.ANY_INT))
                value = Convert.ToInt32(value);
            else if (type.IsDerivedFrom(ElementaryType.ANY_REAL))
                value = Convert.ToDouble(value);
            else if (type.IsDerivedFrom(ElementaryType.ANY_BIT))
                value = Convert.ToUInt32(value);

            return value;
        }

        /// <summary>
        /// Does nothing before GenerateCode has run or when the item ID was already handled; the ID
        /// is recorded even when no type could be found, so the item is not retried.
        /// </summary>
        public void AddExternalReferencedItem(ItemInstance item, IType dataType)
        {
            if (AssociatedVars == null)
                return;

            if (AssociatedVarIDs.Contains(item.Id))
                return;


            // Without a given type the item's value service supplies one; an item with no value
            // service returns early and is not recorded.
            if (dataType == null)
            {
                var valueService = item.GetService<ValueTypeService>();
                if (valueService == null)
                    return;
                dataType = valueService.DataType;
            }

            if (dataType != null)
            {
                var source = item;
                var protocol = item.FindParent(SelbeLiaTypes.Protocol);
                // A channel system attribute under a protocol is pointed at its system attribute
                // source, so the entry carries the source's ID while being keyed by the item's own
                // ID.
                if (protocol != null && SelbeLiaUtils.IsChannelSystemAttr(item))
                {
                    var sourceItem = SelbeLia.Scheme.Services.BaseCachedFormService.GetSystemAttrSource(item);
                    if (sourceItem != null)
                        source = sourceItem;
                }

                // Enum-valued items are described as DINT in the entry.
                if (item.GetService<ValueTypeService>().IsEnum)
                    dataType = ElementaryType.DINT;

                (string SourceType, string Source, string Type) result =
                    dataType.IsDerivedFrom(ElementaryType.STRING)
                        ? ("GLOBAL", "__EmptyString", "TYPES.Elementary.STRING")
                        : (dataType is StructureType ? "EXTERNALSP" : "EXTERNALS", source.Id.ToString(),
                            dataType.TypePrinter.TranslatedType());

                // Strings map to the global __EmptyString, structures to EXTERNALSP and other
                // types to EXTERNALS with the source ID; an INT item 7 without redirection gives
                // names = { 'EXTERNALS', '7' }.
                AssociatedVars.AppendFormat("RETAIN.VarIDs[{0}] = {{ names = {{ '{1}', '{2}' }}, type={3} }} \n", item.Id, result.SourceType, result.Source, result.Type);
            }

            AssociatedVarIDs.Add(item.Id);
        }

        /// <summary>
        /// Type cache keyed by upper-case type name, or by complex type ID for arrays; shared by
        /// every call on this instance.
        /// </summary>
        private readonly Dictionary<string, IType> _dataTypes = new Dictionary<string, IType>();

        /// <summary>
        /// Resolves the ST type of an item from its value service; null when it has no value
        /// service or no ST type string.
        /// </summary>
        public IType GetDataType(ItemInstance item)
        {
            var valueService = item.GetService<ValueTypeService>();
            if (valueService == null)
                return null;
            var complexType = valueService.ComplexType;
            var valueTypeStringST = valueService.ValueTypeStringST;
            return GetDataType(complexType, valueTypeStringST, valueService);
        }

        /// <summary>
        /// Recursive: structures and alarm types are built from their children, arrays from their
        /// dimensions and element type, other names through project enums, derived types or
        /// elementary types. Building a structure calls DeclareType on _codeGenerator, which exists
        /// only after GenerateCode.
        /// </summary>
        private IType GetDataType(ItemInstance complexType, string STType, ValueTypeService valueService = null)
        {
            if (STType == null)
                return null;

            var names = STType.ToUpper();

            IType result;
            if (complexType != null)
            {
				if (complexType.ItemType.Is(SchemeTypes.Struct) || complexType.ItemType.Is(SchemeTypes.BaseAlarmType))
                {
                    names = STType.ToUpper();
                    if (!_dataTypes.TryGetValue(names, out result))
                    {

                        var variables = new IgnoreKeyCaseDictionary<DataType>();
                        foreach (var child in complexType.OrderedChilds)
                        {
                            // A child without a value service is typed STRING.
                            var fieldType = "STRING";
                            ItemInstance childComplexType = null;
                            var valueServiceChild = child.GetService<ValueTypeService>();
                            if (valueServiceChild != null)
                            {
                                fieldType = valueServiceChild.ValueTypeStringST;
                                childComplexType = valueServiceChild.ComplexType;
                            }

                            var fieldDataType = (DataType)GetDataType(childComplexType, fieldType, valueServiceChild);
                            var fieldName = child.RefName;
                            variables.Add(fieldName, fieldDataType);
                        }


                        var structType = new StructureType(STType, variables);
                        result = structType;
                        _dataTypes.Add(names, result);
                        // Field types are resolved recursively before the structure is cached and
                        // declared, so nested types enter the cache first.
                        structType.DeclareType(_codeGenerator);
                    }
                    return result;
                }

                if (valueService == null && complexType.ItemType.Is(SchemeTypes.Array))
                    valueService = complexType.GetService<ValueTypeService>();
            }

            if (valueService != null && valueService.IsArray)
            {
                // Arrays backed by a complex type are cached by that item's ID, so arrays with
                // equal type strings but different items stay distinct.
                names = complexType != null ? complexType.Id.ToString() : STType.ToUpper();
                if (!_dataTypes.TryGetValue(names, out result))
                {
                    var dim = new List<SubrangeType.Subrange>();

                    var presenter = valueService.Array;
                    foreach (var rang in presenter.ArrayDimensions)
                    {
                        // Each dimension runs from StartIndex to StartIndex + Length - 1;
                        // StartIndex 1 with Length 10 gives 1..10.
                        dim.Add(new SubrangeType.Subrange
                        {
                            BeginCnst = new Constant(ElementaryType.DINT, rang.StartIndex),
                            EndCnst = new Constant(ElementaryType.DINT, rang.StartIndex + rang.Length - 1),
                        });
                    }
                    var arrayType = complexType?.GetService<ValueTypeService>().ComplexSubType;
                    var valueType = (DataType)GetDataType(arrayType, presenter.ArrayType);

                    result = new ArrayType(STType, valueType, dim);
                    _dataTypes.Add(names, result);
                }
                return result;
            }

            names = STType.ToUpper();

            if (!_dataTypes.TryGetValue(names, out result))
            {
                var cacheService = _controllerConfigurationService.ItemInstance.ProjectInstance.GetService<ProjectCacheService>();
                var enums = cacheService?.GetItemsByType(SchemeTypes.Enum);
                // Project enums match by display name or by the name prefixed with their library's
                // display name, both case-insensitive; without a library parent the prefixed form
                // starts with a dot.
                var n = enums?.FirstOrDefault(c => c.DisplayName.ToUpper() == STType.ToUpper() ||
                                                   (c
                                                        .FindParent(CommonItems.ExternalOrProjectLibrary, false)
                                                        ?.DisplayName + "." + c
                                                        .DisplayName)
                                                   .ToUpper() == STType.ToUpper());
                if (n != null)
                    result = new EnumeratedType(STType,
                        n.OrderedChilds.Select(c => c.RefName.ToST()).ToList(),
                        n.OrderedChilds.Select(c => c.DisplayName).ToList());

                if (result == null)
                {
                    // Falls back to the item's own enum values or, for a derived type, to an
                    // elementary type built on its base type, resolved by a recursive call.
                    if (valueService != null && !valueService.IsType)
                    {
						if (complexType != null && complexType.ItemType.Is(SchemeTypes.Enum))
                            result = new EnumeratedType(STType, valueService.UnlocalizedEnumStandartValues.ToList(), valueService.StandartValues.ToList());
                        else if (complexType != null && complexType.ItemType.Is(SchemeTypes.Derived))
                        {
							var val = complexType.GetService<ValueTypeService>();
                            var source = GetDataType(complexType, val.ValueTypeString);
                            result = new ElementaryType(STType, source as ElementaryType, source as ElementaryType);
                        }
                    }

                    if (result == null)
                    {
                        // The last resort is an elementary type by name; an unknown name throws
                        // InvalidOperationException.
                        result = ElementaryType.GetITypeByName(STType);
                        if (result == null)
                            throw new InvalidOperationException("Type not found : " + STType);
                    }
                }
                // The cache key is the resolved type's name, which may differ from the requested
                // name, and an existing entry is kept.
                names = result.Name.ToUpper();

                if (!_dataTypes.ContainsKey(names))
                    _dataTypes.Add(names, result);
            }

            return result;
        }
    }
}
