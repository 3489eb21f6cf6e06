/*
 * Builds a JavaScript worker script from translated ST programs. The constructor records itself in
 * the static Current and writes a preamble that creates self.GLOBAL, the input and output
 * parameter maps, and the importScripts lines. TranslateIR then declares the parsed declarations.
 * Generate appends each program's declaration, registers parameter paths from the matching
 * FBMetadata, and ends with an onmessage handler that applies the inputs, runs either a named
 * block or the first program, and posts the outputs back. Generate writes into AllCode, so every
 * call extends the same buffer, and GenerateObject calls Generate to fill a JSTask.
 */
using System.Collections.Generic;
using System.Linq;
using TranslatorST;
using TranslatorST.CodeGenerator;
using TranslatorST.FunctionBlocks;
using TranslatorST.Metadata;
using TranslatorST.Parser;
using TranslatorST.Var;
using AlvaVio.Library.LanguageService;

namespace STtoJS
{
	public class JSCodeGenerator : CodeGenerator
	{
		private const string SCRIPTS_BASE_URL = "scripts/core/functionBlocks/ST";

		/// <summary>
		/// Static, so it points at the most recently constructed generator.
		/// </summary>
		internal static JSCodeGenerator Current { get; private set; }
        
		/// <summary>
		/// Searched by Generate, using each program's transliterated name, and by
		/// BuildParametersPaths, using each variable's type name.
		/// </summary>
		public List<FBMetadata> FBMetadata = new List<FBMetadata>();

		public JSCodeGenerator()
		{
			Current = this;

			AllCode.Append("self.GLOBAL = {}; \r\n");
			AllCode.AppendLine("self.outputParams = {}");
			AllCode.AppendLine("self.inputParams = {}");
			AllCode.AppendFormat("importScripts('../common.js'); \r\n");
			AllCode.AppendFormat("importScripts('../../standardFunctions.js'); \r\n");
			AllCode.AppendFormat("importScripts('../../standardFB/standardFB.js'); \r\n");
		}

		protected override void TranslateIR(ParserInternalForm parserInternalForm)
		{
			// The declarations run while a lock is held on the shared settings object, so other
			// code locking the same object cannot interleave with them.
			lock (Settings.GetTranslationSettings)
			{
				parserInternalForm.Declarations.ForEach(d => d.Declare());
			}
		}
		
		public override string Generate()
		{

			foreach (var program in DefinitePrograms)
			{
				AllCode.AppendLine(program.Var.Declare());

				var fbMetadata = FBMetadata.FirstOrDefault(x => x.Name == Transliter.Translite(program.Name));

				// The root call passes addFBPrefix true, so every path starts with the program's
				// metadata name.
				BuildParametersPaths(fbMetadata, string.Empty, true);
			}

			AllCode.AppendLine("bindParams(self.outputParams);");
			AllCode.AppendLine("bindParams(self.inputParams);");

			AllCode.AppendLine("self.onmessage = function (e) {");
				AllCode.AppendLine("setFBParams(e.data.input);");
				AllCode.AppendLine("if(e.data.fbName) {");
					AllCode.AppendLine("self.GLOBAL[e.data.fbName]._call();");
				AllCode.AppendLine("} else { ");
					// When the message names no block, the call goes to the first program in
					// DefinitePrograms.
					AllCode.AppendLine(DefinitePrograms[0].Var.VarTranslator.Translate() + "._call();");
				AllCode.AppendLine("} ");
				AllCode.AppendLine("postMessage(getOutValues());");
			AllCode.AppendLine("};");

			return AllCode.ToString();
		}

		public override string Translite(string source)
		{
			return Transliter.Translite(source);
		}

		public override string TransliteIdent(string name, TranslatorIdentType identType)
		{
			if (identType == TranslatorIdentType.Type) return Translite(name) ?? "";
			return Translite(name);
		}

		public override object GenerateObject()
		{
			return new JSTask() { FBMetadata = FBMetadata, StandardFBMetadata = STtoJS.Metadata.StandardFBMetadata.FBMetadata, JSCode = Generate() } ;
		}

		/// <summary>
		/// Walks a block's variables recursively and registers a dotted path for each leaf
		/// variable. A variable whose type matches user metadata by name, or standard metadata as
		/// "StandardFB." plus its name, is descended into with its own name appended and no block
		/// name added. For example, program Main with variable T1 of type StandardFB.TON whose
		/// output is Q gives "Main.T1.Q". FunctionalInput and InputOutput variables go into both
		/// maps.
		/// </summary>
		private void BuildParametersPaths(FBMetadata fbMetadata, string pathPrefix, bool addFBPrefix)
		{
			string fbPrefix;
			if (addFBPrefix)
                fbPrefix = string.IsNullOrEmpty(pathPrefix) ? fbMetadata.Name : pathPrefix + "." + fbMetadata.Name;
			else
			    fbPrefix = pathPrefix;

			foreach (var varMetadata in fbMetadata.VarMetadata)
			{
				var inheritFbMetadata = FBMetadata.FirstOrDefault(x => x.Name == varMetadata.Type);
				var inheritStandardFbMetadata = STtoJS.Metadata.StandardFBMetadata.FBMetadata.FirstOrDefault(x => "StandardFB." + x.Name == varMetadata.Type);

				if (inheritFbMetadata != null || inheritStandardFbMetadata != null)
				{
					// User metadata is used when both a user and a standard entry match.
					BuildParametersPaths(inheritFbMetadata ?? inheritStandardFbMetadata, fbPrefix + "." + varMetadata.Name, false);
				}
				else
				{
					if (varMetadata.Access == AccessEnum.Output || varMetadata.Access == AccessEnum.FunctionalInput || varMetadata.Access == AccessEnum.InputOutput)
					{
						AllCode.AppendLine(string.Format("self.outputParams['{0}'] =  {{}};", fbPrefix + "." + varMetadata.Name));
					}

					if (varMetadata.Access == AccessEnum.Input || varMetadata.Access == AccessEnum.FunctionalInput || varMetadata.Access == AccessEnum.InputOutput)
					{
						AllCode.AppendLine(string.Format("self.inputParams['{0}'] =  {{}};", fbPrefix + "." + varMetadata.Name));
					}
				}
			}
		}
	}
}
