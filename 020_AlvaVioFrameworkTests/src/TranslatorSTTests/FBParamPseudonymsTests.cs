/*
 * Verifies that ST function-block calls accept both original parameter names and alternative names
 * for them. One test asks the standard "SR" block's parameter manager for "S1" and "SET1". Four
 * tests pass declarations and a CTU1 call to TranslatorTestHlp.ParseTest and expect no parser
 * errors. Those calls use R, lowercase r, RESET and an output binding CV=>Out. The last test
 * parses a full program with its own function block.
 */
namespace AlvaVio.Framework.Tests.TranslatorSTTests
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using TranslatorST.FunctionBlocks;
    using TranslatorST.Parser;

    [TestClass]
    public class FBParamPseudonymsTests
    {
        [TestMethod]
        public void FBPseudonymTest()
        {
            var extFBinst = StandartFB.StandartFBs["SR"];
            Assert.IsNotNull(extFBinst.ParameterManager.GetParameterByName("S1"));
            Assert.IsNotNull(extFBinst.ParameterManager.GetParameterByName("SET1"));
        }
        [TestMethod]
        public void UseFBoriginalParameterNameTest()
        {
            // The first argument holds the VAR sections and the second the statements; the helper
            // wraps both in one PROGRAM.
            TranslatorTestHlp.ParseTest(@"VAR_INPUT
in:BOOL:= False;
 t: BOOL:= False;
out_in: INT:= 0;
END_VAR

VAR_OUTPUT
EnO: BOOL:= True;
END_VAR

VAR
CTU1: CTU;
END_VAR
", "CTU1(CU:= in, R:=t , PV:= out_in);");
        }

        [TestMethod]
        public void UseFBoriginalParameterNameTest2()
        {
            // Lowercase r, so passing requires parameter names to match case-insensitively.
            TranslatorTestHlp.ParseTest(@"VAR_INPUT
in:BOOL:= False;
 t: BOOL:= False;
out_in: INT:= 0;
END_VAR

VAR_OUTPUT
EnO: BOOL:= True;
END_VAR

VAR
CTU1: CTU;
END_VAR
", "CTU1(CU:= in, r:=t , PV:= out_in);");
        }

        [TestMethod]
        public void UseFBParameterPseudonymsTest()
        {
            // RESET stands where the other calls use R.
            TranslatorTestHlp.ParseTest(@"VAR_INPUT
in:BOOL:= False;
 t: BOOL:= False;
out_in: INT:= 0;
END_VAR

VAR_OUTPUT
EnO: BOOL:= True;
END_VAR

VAR
CTU1: CTU;
END_VAR
", "CTU1(CU:= in, RESET:=t , PV:= out_in);");
        }

        [TestMethod]
        public void UseFBOutputParamsTest()
        {
            // Out is declared in VAR_OUTPUT so that CV=>Out has a declared target.
            TranslatorTestHlp.ParseTest(@"VAR_INPUT
in:BOOL:= False;
 t: BOOL:= False;
out_in: INT:= 0;
END_VAR

VAR_OUTPUT
EnO: BOOL:= True;
Out: INT:= 0;
END_VAR

VAR
CTU1: CTU;
END_VAR
", @"CTU1(CU:=in, R:=t , PV:=out_in, CV=>Out);
");
        }
        /// <summary>
		///A test for Formal invocation
		///</summary>
        [TestMethod]
        public void FbFormalInvocationTest()
        {
            // The parser is only used under the shared ParserSyncObject lock, as in the helper
            // class.
            lock (BaseParser.ParserSyncObject)
            {
                // The instance variable has the same name as its block type, MyFB, and is called
                // with En.
                BaseParser parser = new BaseParser(@"FUNCTION_BLOCK MyFB
VAR_OUTPUT
EnO: BOOL := True;
END_VAR
;
END_FUNCTION_BLOCK
PROGRAM Программа_ST_1_ID_52031
VAR_OUTPUT
EnO: BOOL:= True;
END_VAR
VAR
MyFB: MyFB;
END_VAR
MyFB(En:= True);
END_PROGRAM
");
                parser.Parse();
                // Errors from Parse and CheckDeclare both end up in ParserErrors, which is read
                // afterwards.
                parser.CheckDeclare();
                var errorsCount = parser.ParserErrors.Count;
                Assert.AreEqual(0, errorsCount);
            }
        }
    }
}
