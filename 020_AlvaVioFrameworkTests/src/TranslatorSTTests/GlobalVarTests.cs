/*
 * Checks that a variable declared in VAR_GLOBAL can be read inside a program. Each test parses ST
 * source and runs CheckDeclare, then requires zero parser errors. It then creates a code generator
 * from LuaSettings and runs Translate on the internal form, followed by Generate. The second test
 * reads the global from a program that MAIN calls, next to an empty VAR_GLOBAL RETAIN block. The
 * generated output is not inspected, so these tests pass as long as no call throws.
 */
using System.Linq;
using TranslatorST;
using TranslatorST.Parser;
using STtoLua;

namespace AlvaVio.Framework.Tests.TranslatorSTTests
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class GlobalVarTests
    {
        [TestMethod]
        public void TestGlobalVar()
        {
            var Text =
            @"VAR_GLOBAL
GL:LREAL := 45;
END_VAR
PROGRAM ФБ_ST_1_ID_39003

VAR_OUTPUT
EnO:BOOL := True;
END_VAR

VAR
TestParam:LREAL := 0;
END_VAR



TestParam:=GL;

END_PROGRAM";
            lock (BaseParser.ParserSyncObject)
            {
                BaseParser parser = new BaseParser(Text);
                parser.Parse();
                parser.CheckDeclare();
			
                // The error check comes first, so translation only runs on source that parsed and
                // declared cleanly.
                Assert.AreEqual(0, parser.ParserErrors.Count);

                // Translate must receive the internal form before Generate is called.
                TranslatorST.CodeGenerator.CodeGenerator generator = LuaSettings.GetTranslationSettings.CreateCodeGenerator();
                generator.Translate(parser.GetInternalForm());
                generator.Generate();
            }
        }
        [TestMethod]
        public void TestGlobalVarInMainProgram()
        {
            // MAIN calls Программа_ST_1_ID_21583, which reads GL, so the global is resolved from a
            // called program.
            var Text =
            @"VAR_GLOBAL RETAIN
END_VAR
VAR_GLOBAL
GL: LREAL:= 0;
END_VAR

PROGRAM MAIN
Программа_ST_1_ID_21583(); ;
END_PROGRAM
PROGRAM Программа_ST_1_ID_21583
VAR_OUTPUT
EnO: BOOL:= True;
Параметр_1: LREAL:= 0;
END_VAR
Параметр_1 := GL;
END_PROGRAM";
            lock (BaseParser.ParserSyncObject)
            {
                BaseParser parser = new BaseParser(Text);
                parser.Parse();
                parser.CheckDeclare();

                Assert.AreEqual(0, parser.ParserErrors.Count);

                TranslatorST.CodeGenerator.CodeGenerator generator = LuaSettings.GetTranslationSettings.CreateCodeGenerator();
                generator.Translate(parser.GetInternalForm());
                generator.Generate();
            }
        }
    }
}
