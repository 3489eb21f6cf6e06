/*
 * Feeds small Structured Text sources to the translator test helpers, each given as a declaration
 * section and a statement body. Cases passed to ParseTest cover line and block comments,
 * arithmetic and comparison operators, signed operands, an identifier ending in an underscore, and
 * TIME arithmetic. Cases passed to ParseWithErrorsTest contain misordered operators or expressions
 * cut short. TestUtils.InitTests runs once before any test in the class, and the tests share no
 * other state.
 */
using System.Collections.Generic;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Tests.TranslatorSTTests;
using TranslatorST;
using TranslatorST.DataTypes;
using AlvaVio.Library.Linq;
using STtoLua;
using TranslatorST.FunctionBlocks;
using Microsoft.VisualStudio.TestTools.UnitTesting;


namespace TranslatorSTTests
{
    [TestClass]
    public class TranslatorTest
    {
        /// <summary>
        /// Backing field for TestContext, which MSTest assigns before each test runs.
        /// </summary>
        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }
        #region Additional test attributes
        // Use ClassInitialize to run code before running the first test in the class
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // The only shared setup here; the class has no per-test initializer, so every test
            // runs in the environment set up by this call.
            TestUtils.InitTests();
        }
        #endregion

        [TestMethod]
        public void CommentsCompileTest()
        {
            // The declaration lines end with CRLF while the body uses LF. The body ends its
            // statement with a line comment holding non-ASCII text, then adds a line comment with
            // nothing after the slashes.
            TranslatorTestHlp.ParseTest("VAR_INPUT\r\n" +
                 "In1:DINT := 1;\r\n" +
                 "END_VAR\r\n" +
                 "VAR_OUTPUT\r\n" +
                 "EnO:BOOL;\r\n" +
                  "Out1:DINT;\r\n" +
                 "END_VAR\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "",
                 "Out1:=In1+1;//комментарий\n" +
                 "//\n");
        }

        [TestMethod]
        public void DivideCompileTest()
        {
            // Divides two integer literals and assigns the quotient to a DINT output.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                        "EnO:BOOL := True;\r\n" +
                                        "Out1:DINT;\r\n" +
                                        "END_VAR\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "",
                                        "Out1:=4/2;");

        }

        [TestMethod]
        public void CompileErrorTest()
        {
            // The expression stops after '+' and the rest of the line is a comment, so the
            // addition has no right operand.
            TranslatorTestHlp.ParseWithErrorsTest("VAR_OUTPUT\r\n" +
                                        "EnO:BOOL := True;\r\n" +
                                        "Out1:DINT;\r\n" +
                                        "END_VAR\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "",
                                        "Out1:=4+//comment");
        }

        [TestMethod]
        public void TwoOperatorCompileErrorTest()
        {
            TranslatorTestHlp.ParseWithErrorsTest("VAR_OUTPUT\r\n" +
                                        "EnO:BOOL := True;\r\n" +
                                        "Out1:DINT;\r\n" +
                                        "END_VAR\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "",
                                        "Out1:=Out1*/4;");
        }

        [TestMethod]
        public void OperatorAndCommentCompileTest()
        {
            // A line comment sits between '*' and its right operand. The LF ends the comment, so
            // the '2' on the next line completes 4 * 2.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                        "EnO:BOOL := True;\r\n" +
                                        "Out1:DINT;\r\n" +
                                        "END_VAR\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "\r\n" +
                                        "",
                                        "Out1:=4*//plus\n2;");
        }

        [TestMethod]
        public void IdentificatorAndCommentCompileTest()
        {
            // Here the comment follows an identifier instead of an operator, and '+1' on the next
            // line continues the expression, giving Out1 := Out1 + 1.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out1:DINT;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "Out1:=Out1//plus\n+1;");
        }

        [TestMethod]
        public void OperatorsCompileTest()
        {
            // Mixes parentheses, power '**' and division in a REAL result computed from a DINT. It
            // then assigns the result of each of the six comparison operators to the BOOL output
            // Out3.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out1:DINT;Out2:REAL;Out3:BOOL;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "Out2:=(Out1+1)*(Out1-1)**2/Out1;\n" +
                                                "Out3:=Out1=1;\n" +
                                                "Out3:=Out1<>1;\n" +
                                                "Out3:=Out1>=1;\n" +
                                                "Out3:=Out1<=1;\n" +
                                                "Out3:=Out1>1;\n" +
                                                "Out3:=Out1<1;\n");
        }

        [TestMethod]
        public void OperatorsCompileWithSignsTest()
        {
            // Same statements as OperatorsCompileTest, but each comparison has a negative literal
            // on its right. This places a unary minus directly after the comparison operator, e.g.
            // Out1<>-1 or Out1>=-1.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out1:DINT;Out2:REAL;Out3:BOOL;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "Out2:=(Out1+1)*(Out1-1)**2/Out1;\n" +
                                                "Out3:=Out1=-1;\n" +
                                                "Out3:=Out1<>-1;\n" +
                                                "Out3:=Out1>=-1;\n" +
                                                "Out3:=Out1<=-1;\n" +
                                                "Out3:=Out1>-1;\n" +
                                                "Out3:=Out1<-1;\n");
        }

        [TestMethod]
        public void WrongComplexOperatorsTest()
        {
            // Each source misorders an operator's two characters: '=:' in place of ':=', '><',
            // '=>' and '=<'.
            List<string> src = new List<string>();

            src.Add("Out1=:1;\n");
            src.Add("Out1:=Out1><-1;\n");
            src.Add("Out2:=Out1=>-1;\n");
            src.Add("Out2:=Out1=<-1;\n");

            // Every source is checked in its own call with identical declarations, so each
            // malformed operator is tested alone. Out2 is declared BOOL here, so the comparison
            // results have a matching target.
            foreach (string curSrc in src)
            {
                TranslatorTestHlp.ParseWithErrorsTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out1:DINT;Out2:BOOL;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                curSrc);
            }
        }

        [TestMethod]
        public void BlockCommentsCompileTest()
        {
            // A block comment sits between the assignment target and ':='.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out1:DINT;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "Out1(*comments*):=Out1+1;");
        }

        [TestMethod]
        public void VarNameWith_CompileTest()
        {
            // Declares only an output whose name ends with '_'; the statement body is empty.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "Out_:DINT;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "");
        }

        [TestMethod]
        public void MultiplyTimeByIntCompileTest()
        {
            // A TIME variable times an integer literal, with the TIME operand on the left and both
            // TIME values initialised to T#0ms.
            TranslatorTestHlp.ParseTest("VAR_OUTPUT\r\n" +
                                                "EnO:BOOL := True;\r\n" +
                                                "T:TIME := T#0ms;\r\n" +
                                                "Out:TIME := T#0ms;\r\n" +
                                                "END_VAR\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "\r\n" +
                                                "",
                                                "Out := T * 1000;");
        }

        [TestMethod]
        public void TimeConstWithOperatorCompileTest()
        {
            // A typed TIME literal added to a TIME variable, written once with no space and once
            // with a space before '+'.
            TranslatorTestHlp.ParseTest(
                 "VAR_OUTPUT\r\n" +
                 "EnO:BOOL := True;\r\n" +
                 "T:TIME := T#0ms;\r\n" +
                 "Out:TIME := T#0ms;\r\n" +
                 "END_VAR\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "",
                 "Out:=T#500MS+ T;\n Out:=T#500MS + T;\n");
        }
        [TestMethod]
        public void MultiplyIntByTimeCompileTest()
        {
            // The mirror of MultiplyTimeByIntCompileTest, with the integer literal on the left of
            // '*'.
            TranslatorTestHlp.ParseTest(
                 "VAR_OUTPUT\r\n" +
                 "EnO:BOOL := True;\r\n" +
                 "T:TIME := T#0ms;\r\n" +
                 "Out:TIME := T#0ms;\r\n" +
                 "END_VAR\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "\r\n" +
                 "",
                 "Out := 1000 * T;");
        }
    }
}
