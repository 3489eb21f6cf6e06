using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TranslatorST;
using TranslatorST.Parser;
using TranslatorST.Var;

namespace STtoJS.Tests
{
    [TestClass]
    public class JSTranslationTests
    {
        private static object Translate(string text)
        {
            lock (BaseParser.ParserSyncObject)
            {
                Settings.GetTranslationSettings = JSSettings.GetTranslationSettings;
                var parser = new BaseParser(text);
                parser.Parse();
                parser.CheckDeclare();
                Assert.AreEqual(0, parser.ParserErrors.Count);
                return parser.ParserState.Translate(JSSettings.GetTranslationSettings.CreateCodeGenerator());
            }
        }

        [TestMethod]
        public void Program_TranslatesToJSTask()
        {
            var task = (JSTask)Translate(@"
FUNCTION Square : REAL
VAR_INPUT
  V : REAL;
END_VAR
Square := V * V;
END_FUNCTION
FUNCTION_BLOCK Accum
VAR_INPUT
  Inc : INT := 1;
END_VAR
VAR_OUTPUT
  Total : INT;
END_VAR
Total := Total + Inc;
END_FUNCTION_BLOCK
PROGRAM Main
VAR_INPUT
  Mode : INT := 2;
END_VAR
VAR_OUTPUT
  Result : REAL;
END_VAR
VAR
  Acc : Accum;
  Cnt : CTU;
END_VAR
IF Mode > 0 THEN
  Result := MAX(INT_TO_REAL(Mode), Square(2.0));
END_IF;
Acc(Inc := Mode);
Cnt(CU := TRUE, PV := 5);
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "function Square (V) {");
            StringAssert.Contains(task.JSCode, "Accum.prototype._call = function() {");
            StringAssert.Contains(task.JSCode, "this.Cnt =  new StandardFB.CTU();");
            StringAssert.Contains(task.JSCode, "pcall(StandartFunctions.MAX,");
            StringAssert.Contains(task.JSCode, "self.GLOBAL.Main =  new Main();");
            StringAssert.Contains(task.JSCode, "self.outputParams['Main.Result']");
            var main = task.FBMetadata.Single(m => m.Name == "Main");
            Assert.AreEqual(AccessEnum.Input, main.VarMetadata.Single(v => v.Name == "Mode").Access);
            Assert.AreEqual("StandardFB.CTU", main.VarMetadata.Single(v => v.Name == "Cnt").Type);
        }

        [TestMethod]
        public void SubrangeType_ChecksItsBoundsInJavaScript()
        {
            var task = (JSTask)Translate(@"
TYPE
  Pct : INT(0..100);
END_TYPE
PROGRAM Main
VAR
  P : Pct;
  J : INT;
END_VAR
P := J;
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "function CheckPct(value) { if (value>=0 && value<=100) return value;");
            StringAssert.Contains(task.JSCode, "this.P = CheckPct(this.J);");
        }

        [TestMethod]
        public void RepeatLoop_RunsUntilItsConditionHolds()
        {
            var task = (JSTask)Translate(@"
PROGRAM Main
VAR
  I : INT;
END_VAR
REPEAT
  I := I + 1;
UNTIL I > 5
END_REPEAT;
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "} while (!__LoopVar1);");
        }

        [TestMethod]
        public void ExitInCaseBranch_LeavesTheLoop()
        {
            var task = (JSTask)Translate(@"
PROGRAM Main
VAR
  I : INT;
END_VAR
WHILE I < 10 DO
  I := I + 1;
  CASE I OF
    3: EXIT;
  END_CASE;
END_WHILE;
END_PROGRAM");

            // The CASE is a plain block in the program's function, and EXIT breaks to the loop's label.
            StringAssert.Contains(task.JSCode, "__LoopVar1: while(true) {");
            StringAssert.Contains(task.JSCode, "  { \r\nvar CASE = this.I; \r\n switch(true) { case (CASE==3):\r\nbreak __LoopVar1;");
        }

        [TestMethod]
        public void Power_CallsMathPow()
        {
            var task = (JSTask)Translate(@"
PROGRAM Main
VAR
  F : REAL;
  G : REAL;
END_VAR
F := G ** 2.0;
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "this.F = Math.pow(this.G,2);");
        }

        [TestMethod]
        public void ArrayWithNegativeLowerBound_IndexIsValidJavaScript()
        {
            var task = (JSTask)Translate(@"
PROGRAM Main
VAR
  A : ARRAY[-2..3] OF INT;
  I : INT;
END_VAR
A[I] := 1;
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "this.A[this.I+1-(-2)]");
        }

        [TestMethod]
        public void FunctionWithFalseEN_TakesTheFallbackBranch()
        {
            var task = (JSTask)Translate(@"
PROGRAM Main
VAR
  E : BOOL;
  O : BOOL;
  R : INT;
END_VAR
R := ADD(1, 2);
R := ADD(EN := E, IN1 := 1, IN2 := 2, ENO => O);
END_PROGRAM");

            StringAssert.Contains(task.JSCode, "__TempValueEnO = false; \r\nif (this.E) {");
        }

        [TestMethod]
        public void SfcProgram_IsRefused()
        {
            Assert.ThrowsException<NotFiniteNumberException>(() => Translate(@"
PROGRAM Seq
VAR
  Go : BOOL;
  Lamp : BOOL;
END_VAR
INITIAL_STEP Start :
END_STEP
STEP Run :
  Lamp(N);
END_STEP
TRANSITION T1 FROM Start TO Run := Go; END_TRANSITION
TRANSITION T2 FROM Run TO Start := NOT Go; END_TRANSITION
END_PROGRAM"));
        }
    }
}
