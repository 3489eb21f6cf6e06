using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Tests
{
    [TestClass]
    public class ParseAndCheckTests
    {
        private static List<ParserError> ParseAndCheck(string text)
        {
            lock (BaseParser.ParserSyncObject)
            {
                var parser = new BaseParser(text);
                parser.Parse();
                parser.CheckDeclare();
                return parser.ParserErrors;
            }
        }

        [TestMethod]
        public void ProgramWithTypesFunctionsAndBlocks_HasNoErrors()
        {
            // VAR_GLOBAL right before FUNCTION: the declaration after a VAR_GLOBAL block must not be lost.
            var errors = ParseAndCheck(@"
TYPE
  Point : STRUCT
    X : REAL;
    Y : REAL := 1.5;
  END_STRUCT;
END_TYPE
VAR_GLOBAL
  Counter : INT := 0;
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
END_VAR
VAR
  I : INT;
  P : Point;
  Acc : Accum;
  Cnt : CTU;
END_VAR
IF Mode > 0 THEN
  Result := MAX(INT_TO_REAL(Mode), 10.0);
ELSE
  Result := -1.0;
END_IF;
CASE Mode OF
  1: I := 10;
  2, 3: I := 20;
END_CASE;
FOR I := 1 TO 10 BY 2 DO
  Counter := Counter + I;
END_FOR;
WHILE Counter > 100 DO
  Counter := Counter - 10;
END_WHILE;
P.X := Square(Result);
Acc(Inc := Mode);
Cnt(CU := TRUE, PV := 5);
END_PROGRAM");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void EmptyStatementBeforeEnd_IsAccepted()
        {
            Assert.AreEqual(0, ParseAndCheck("PROGRAM P ; END_PROGRAM").Count);
        }

        [TestMethod]
        public void UndeclaredVariableAndTypeMismatch_GiveTheirMessages()
        {
            var errors = ParseAndCheck(@"PROGRAM P
VAR
  X : INT;
END_VAR
Y := 1;
X := TRUE;
END_PROGRAM");

            CollectionAssert.AreEqual(
                new[] { "Неизвестная переменная Y", "Несовместимые типы в присваивании: INT := BOOL" },
                errors.Select(e => e.ErrorMessage).ToArray());
        }

        [TestMethod]
        public void OutOfRangeSubrangeInitAndFieldsDifferingInCase_AreErrors()
        {
            // Both an untyped and an INT-typed initial value are checked against the bounds.
            foreach (var init in new[] { "20", "INT#20" })
            {
                var errors = ParseAndCheck(@"PROGRAM P
VAR
  X : INT(0..10) := " + init + @";
END_VAR
X := 1;
END_PROGRAM");
                Assert.IsTrue(errors.Any(e => e.ErrorMessage.StartsWith("Значение 20 недопустимо")), init);
            }

            var structErrors = ParseAndCheck(@"TYPE
  S : STRUCT
    a : INT;
    A : INT;
  END_STRUCT;
END_TYPE
PROGRAM P
VAR
  X : S;
END_VAR
X.a := 1;
END_PROGRAM");
            Assert.IsTrue(structErrors.Any(e => e.ErrorMessage.Contains("Неверный набор значений структуры")));
        }

        [TestMethod]
        public void EdgeInputBesidePlainBoolInputs_IsAccepted()
        {
            var errors = ParseAndCheck(@"PROGRAM P
VAR_INPUT
  A : BOOL;
  B : BOOL R_EDGE;
  C : BOOL := TRUE;
END_VAR
VAR_OUTPUT
  Q : BOOL;
END_VAR
Q := A AND B AND C;
END_PROGRAM");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void LocatedVariableDeclaredTwice_IsReportedAsAlreadyDefined()
        {
            var errors = ParseAndCheck(@"VAR_GLOBAL
  AT %IX0.0 : BOOL;
  AT %IX0.0 : BOOL;
END_VAR
PROGRAM P ; END_PROGRAM");

            Assert.IsTrue(errors.Any(e => e.ErrorMessage == "Var IX0.0 already defined"),
                string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void ExternalStringOfTheGlobalsLength_IsAccepted()
        {
            var errors = ParseAndCheck(@"VAR_GLOBAL
  G : STRING[10];
END_VAR
PROGRAM P
VAR_EXTERNAL
  G : STRING[10];
END_VAR
G := 'abc';
END_PROGRAM");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void BoolOrBitOperandFollowedByRealOrTime_IsRefused()
        {
            var errors = ParseAndCheck(@"PROGRAM P
VAR
  B : BOOL;
  W : WORD;
  R : REAL;
  T : TIME;
END_VAR
B := B AND R;
W := W OR T;
END_PROGRAM");

            CollectionAssert.AreEqual(
                new[] { "Неверный тип операнда: BOOL AND REAL", "Неверный тип операнда: WORD OR TIME" },
                errors.Select(e => e.ErrorMessage).ToArray());
        }

        [TestMethod]
        public void ModOfNarrowerIntegerByWiderOne_HasTheWiderType()
        {
            Assert.AreEqual(ElementaryType.DINT, ExpressionPolizList.CheckOp(ElementaryType.INT, ElementaryType.DINT, FixedLexeme.Mod));
            Assert.AreEqual(ElementaryType.DINT, ExpressionPolizList.CheckOp(ElementaryType.DINT, ElementaryType.INT, FixedLexeme.Mod));
        }

        [TestMethod]
        public void BlockInstancePassedToParameterOfItsType_IsAccepted()
        {
            Assert.AreEqual(0, ParseAndCheck(@"FUNCTION_BLOCK Wrap
VAR_IN_OUT
  T : TON;
END_VAR
T(IN := TRUE, PT := T#1s);
END_FUNCTION_BLOCK
PROGRAM P
VAR
  T1 : TON;
  W : Wrap;
END_VAR
W(T := T1);
END_PROGRAM").Count);
        }

        [TestMethod]
        public void StandardFunctionArguments_GiveTheirMessages()
        {
            // The widest argument type (REAL) decides MAX's result wherever it stands; an unknown
            // name in a formal call of an overloaded function rejects the call.
            var errors = ParseAndCheck(@"PROGRAM P
VAR
  I : INT;
  R : REAL;
END_VAR
I := MAX(I, R, I);
I := ABS(IN := Y);
END_PROGRAM");

            CollectionAssert.AreEqual(
                new[] { "Несовместимые типы в присваивании: INT := REAL", "Неверный формальный вызов функции ABS" },
                errors.Select(e => e.ErrorMessage).ToArray());
        }

        [TestMethod]
        public void InitialValuesMixingBareValuesAndRepeatedGroups_AreAccepted()
        {
            // A bare value before a repeated group, and after one.
            var errors = ParseAndCheck(@"PROGRAM P
VAR
  A : ARRAY[1..3] OF INT := 1, 2(0);
  B : ARRAY[1..3] OF INT := 2(0), 1;
END_VAR
A[1] := B[3];
END_PROGRAM");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void EmptyActionBody_IsAccepted()
        {
            var errors = ParseAndCheck(@"PROGRAM P
INITIAL_STEP S1: A1(); END_STEP
ACTION A1: END_ACTION
END_PROGRAM");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void LineCommentAtEndOfTextWithoutNewline_IsAccepted()
        {
            var errors = ParseAndCheck("PROGRAM P ; END_PROGRAM\n// end");

            Assert.AreEqual(0, errors.Count, string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }

        [TestMethod]
        public void TypedHexLiteralOutOfTypeRange_IsRejected()
        {
            var errors = ParseAndCheck(@"PROGRAM P
VAR
  B : BYTE;
END_VAR
B := BYTE#16#100;
END_PROGRAM");

            Assert.IsTrue(errors.Any(e => e.ErrorMessage.StartsWith("Недопустимая лексема")),
                string.Join("\n", errors.Select(e => e.ErrorMessage)));
        }
    }
}
