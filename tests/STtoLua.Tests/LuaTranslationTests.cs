using Microsoft.VisualStudio.TestTools.UnitTesting;
using TranslatorST;
using TranslatorST.Parser;

namespace STtoLua.Tests
{
    [TestClass]
    public class LuaTranslationTests
    {
        private const string Program = @"
TYPE
  Point : STRUCT
    X : REAL;
  END_STRUCT;
END_TYPE
VAR_GLOBAL
  Счетчик : INT := 0;
END_VAR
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
  Done : BOOL;
END_VAR
VAR
  I : INT;
  P : Point;
  Acc : Accum;
  Cnt : CTU;
END_VAR
IF Mode > 0 THEN
  Result := MAX(INT_TO_REAL(Mode), 10.0);
END_IF;
CASE Mode OF
  1: I := 10;
END_CASE;
I := +Mode;
FOR I := 1 TO 10 DO
  Счетчик := Счетчик + I;
END_FOR;
WHILE Счетчик > 100 DO
  Счетчик := Счетчик - 10;
END_WHILE;
P.X := Square(Result);
Acc(Inc := Mode);
Cnt(CU := TRUE, PV := 5);
Done := Cnt.Q;
END_PROGRAM";

        [TestMethod]
        public void Program_TranslatesToLua()
        {
            string lua;
            lock (BaseParser.ParserSyncObject)
            {
                Settings.GetTranslationSettings = LuaSettings.GetTranslationSettings;
                var parser = new BaseParser(Program);
                parser.Parse();
                parser.CheckDeclare();
                Assert.AreEqual(0, parser.ParserErrors.Count);
                lua = (string)parser.ParserState.Translate(LuaSettings.GetTranslationSettings.CreateCodeGenerator());
            }

            StringAssert.Contains(lua, "TYPES.Names._Point = StuctMetadata(");
            StringAssert.Contains(lua, "GLOBAL._Schetchik = 0;");
            StringAssert.Contains(lua, "function _Square(_V)");
            StringAssert.Contains(lua, "function _Accum:__call()");
            StringAssert.Contains(lua, "pcall(StandardFunctions.INT_TO_REAL, self._Mode)");
            StringAssert.Contains(lua, "pcall( StandardFunctions.MAX,");
            StringAssert.Contains(lua, "self._I = StandardFunctions.TO_INT(10)");
            StringAssert.Contains(lua, "self._I = self._Mode");
            StringAssert.Contains(lua, "for __LoopVarName1Iterator = self._I,");
            StringAssert.Contains(lua, "while true do");
            // Standard block members are named as in the runtime library, without the '_' prefix.
            StringAssert.Contains(lua, "self._Cnt.CU = true;");
            StringAssert.Contains(lua, "self._Done = self._Cnt.Q");
            StringAssert.Contains(lua, "self._Acc._Inc = self._Mode;");
        }

        private static string TranslateToLua(string text)
        {
            lock (BaseParser.ParserSyncObject)
            {
                Settings.GetTranslationSettings = LuaSettings.GetTranslationSettings;
                var parser = new BaseParser(text);
                parser.Parse();
                parser.CheckDeclare();
                Assert.AreEqual(0, parser.ParserErrors.Count);
                return (string)parser.ParserState.Translate(LuaSettings.GetTranslationSettings.CreateCodeGenerator());
            }
        }

        [TestMethod]
        public void ArrayWithNegativeLowerBound_IndexIsNotAComment()
        {
            var lua = TranslateToLua(@"
PROGRAM Main
VAR
  A : ARRAY[-2..3] OF INT;
  I : INT;
END_VAR
A[I] := 1;
END_PROGRAM");

            StringAssert.Contains(lua, "self._A[self._I+1-(-2)]");
        }

        [TestMethod]
        public void OnlyVariablesDeclaredRetain_AreRetained()
        {
            var lua = TranslateToLua(@"
VAR_GLOBAL
  G : INT;
END_VAR
VAR_GLOBAL RETAIN
  GR : INT;
END_VAR
PROGRAM Main
VAR
  L : INT;
END_VAR
VAR RETAIN
  LR : INT;
END_VAR
L := LR;
END_PROGRAM");

            StringAssert.Contains(lua, "RETAIN.Vars._GR = { Name = '_GR'");
            Assert.IsFalse(lua.Contains("RETAIN.Vars._G = "), lua);
            StringAssert.Contains(lua, "_L = {Hash = " + "L".GetHashCode() + ", Type = TYPES.Elementary.INT, Retain = false, }");
            StringAssert.Contains(lua, "_LR = {Hash = " + "LR".GetHashCode() + ", Type = TYPES.Elementary.INT, Retain = true, }");
        }

        [TestMethod]
        public void GenericFunctionCalledWithoutAnInput_Translates()
        {
            var lua = TranslateToLua(@"
FUNCTION Pick : ANY_NUM
VAR_INPUT
  A : ANY_NUM := 1;
  C : ANY_NUM := 1;
END_VAR
Pick := A;
END_FUNCTION
PROGRAM Main
VAR
  Z : BOOL;
END_VAR
Z := Pick(C := 3) > 0;
END_PROGRAM");

            StringAssert.Contains(lua, "pcall( _Pick, 1,3)");
        }

        [TestMethod]
        public void FunctionWithFalseEN_TakesTheFallbackBranch()
        {
            var lua = TranslateToLua(@"
PROGRAM Main
VAR
  E : BOOL;
  O : BOOL;
  R : INT;
END_VAR
R := ADD(1, 2);
R := ADD(EN := E, IN1 := 1, IN2 := 2, ENO => O);
R := MUX(EN := E, K := 1, IN1 := 10, IN2 := 20, ENO => O);
END_PROGRAM");

            Assert.AreEqual(2, lua.Split(new[] { "else __TempValueEnO = false end" }, System.StringSplitOptions.None).Length - 1);
        }

        [TestMethod]
        public void FormalCallWithInOutParameter_PassesTheCallersVariable()
        {
            var lua = TranslateToLua(@"
FUNCTION Bump : INT
VAR_IN_OUT
  C : INT;
END_VAR
Bump := C + 1;
END_FUNCTION
PROGRAM Main
VAR
  N : INT := 5;
  R : INT;
END_VAR
R := Bump(C := N);
END_PROGRAM");

            StringAssert.Contains(lua, "pcall( _Bump, self._N)");
        }

        [TestMethod]
        public void PowerChainAndNegatedBase_KeepTheSourceGrouping()
        {
            var lua = TranslateToLua(@"
PROGRAM Main
VAR
  X : REAL;
  R : REAL;
END_VAR
R := X ** 3.0 ** 2.0;
R := -X ** 2.0;
END_PROGRAM");

            StringAssert.Contains(lua, "self._R = ((self._X)^3.0)^2.0");
            StringAssert.Contains(lua, "self._R = (-self._X)^2.0");
        }

        [TestMethod]
        public void StringWithBackslash_IsAValidLuaLiteral()
        {
            var lua = TranslateToLua(@"
PROGRAM Main
VAR
  S : STRING;
END_VAR
S := 'C:\dir\';
END_PROGRAM");

            StringAssert.Contains(lua, @"self._S = ""C:\\dir\\""");
        }
    }
}
