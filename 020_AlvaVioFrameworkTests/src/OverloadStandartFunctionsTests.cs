/*
 * Checks how the ST translator resolves overloaded standard functions from the types of their
 * arguments. GetTestData builds a table of cases, each giving a function name, two argument types,
 * and the expected translated name and return type. InformalFunctionOverloadTest resolves each
 * case against the merged overloads for that name and hands the result to FindError, which turns
 * any mismatch into text. All mismatch text is gathered into one string, so a single failure lists
 * every bad case. FormalAddOverloadTest instead parses an ST program that calls ADD with named
 * arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Tests.TranslatorSTTests;
using AlvaVio.Library.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.FunctionBlocks;


namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class OverloadStandartFunctionsTests
    {
        [TestMethod]
        public void InformalFunctionOverloadTest()
        {
            var testData = GetTestData();

            var stringBuilder = new StringBuilder();

            // Each case is resolved on its own, and a mismatch only adds text; it does not stop
            // the loop.
            foreach (var overloadTestData in testData)
            {
                // Keeps every standard-function entry whose key equals the case's name. Each value
                // is cast with `as`, so an entry that is not an OverLoadedStandartFunction becomes
                // null here.
                var funcs = StandartFunction.StandardFunctions.Where(f => f.Key == overloadTestData.FuncName).Select(f => f.Value as OverLoadedStandartFunction);
                // Points the static translation-settings source at the Lua translator's settings
                // before resolution. Because the member is static, the assignment also stays in
                // effect after this test ends.
                Settings.GetTranslationSettings = STtoLua.LuaSettings.GetTranslationSettings;
                // Merges the Functions lists of all matching entries into one temporary overload
                // set, so the check sees every candidate for that name. It then resolves that set
                // against the case's argument types, in call order.
                var actualFunc = new OverLoadedStandartFunction { Functions = funcs.SelectMany(f => f.Functions).ToList() }
                    .CheckInformalFunctionInvocation(overloadTestData.InputParamTypes);
                // FindError returns an empty string when the case matches, so only mismatched
                // cases add to the report.
                stringBuilder.Append(FindError(overloadTestData, actualFunc));
            }

            var result = stringBuilder.ToString();
            // Fails once with the combined text, so the message names every mismatched case
            // instead of only the first one found.
            if (!result.IsEmpty())
            {
                Assert.Fail(result);
            }
        }

        [TestMethod]
        public void FormalAddOverloadTest()
        {
            // Declares two WORD inputs with initial values 1 and 5, and a WORD output. It then
            // calls ADD with named arguments IN1 and IN2 bound to those inputs, so the
            // formal-argument form of ADD is parsed rather than resolved from a type list.
            TranslatorTestHlp.ParseTest("VAR_INPUT\nIN_1:WORD:= 1;\n IN_2: WORD:= 5;\nEND_VAR\n\nVAR_OUTPUT\nOUT: WORD:= 0;\nEND_VAR",
                                        "OUT := ADD(IN1 := IN_1, IN2 :=IN_2);");
        }

        /// <summary>
        /// Compares one resolved invocation with the expected translated name and return type, and
        /// returns one line per difference, or an empty string when both match. The label is built
        /// from FuncName and InputParamTypes[0] and [1], so every case must carry at least two
        /// argument types.
        /// </summary>
        private string FindError(OverloadTestData expected, FunctionInvocationInfo actual)
        {
            var sb = new StringBuilder();
            var funcInfo = string.Format("{0}({1}, {2})", expected.FuncName,
                                         expected.InputParamTypes[0], expected.InputParamTypes[1]);
            // A recorded exception is reported as its own line, and the name and type comparisons
            // below still run for the same case.
            if (actual.Exception != null)
            {
                sb.AppendLine(funcInfo + " has Exception");
            }

            // Translated names are compared as exact strings, e.g.
            // StandardFunctions.ADD_TIME_OF_DAY_TIME for the TIME_OF_DAY plus TIME case.
            if (expected.ExpectedFunc.TranslatedName != actual.Function.TranslatedName)
            {
                sb.AppendLine(funcInfo + " TranslatedName: actual " + actual.Function.TranslatedName +
                              ", expected " + expected.ExpectedFunc.TranslatedName);
            }

            // The expected return type is stored as a string and compared with the resolved type's
            // Name. For example, the first MAX case, with INT and ANY_INT arguments, expects
            // ANY_INT.
            if (expected.ExpectedFunc.ReturnedType != actual.ReturnedType.Name)
            {
                sb.AppendLine(funcInfo + " ReturnedType: actual " + actual.ReturnedType.Name +
                              ", expected " + expected.ExpectedFunc.ReturnedType);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Seven hand-written cases. MAX is tried with an integer pair and a real pair. ADD is
        /// tried with TIME_OF_DAY and TIME, with TIME and DATE_AND_TIME in both orders, and with
        /// two WORDs. Both orders of TIME and DATE_AND_TIME expect the same ADD_DATE_AND_TIME_TIME
        /// overload returning DATE_AND_TIME.
        /// </summary>
        private List<OverloadTestData> GetTestData()
        {
            var testData = new List<OverloadTestData>
                {
                    new OverloadTestData
                        {
                            FuncName = "MAX",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.INT,
                                                      ElementaryType.ANY_INT
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.MAX",
                                                   ReturnedType = "ANY_INT"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "MAX",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.REAL,
                                                      ElementaryType.ANY_REAL
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.MAX",
                                                   ReturnedType = "ANY_REAL"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "ADD",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.TIME_OF_DAY,
                                                      ElementaryType.TIME
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.ADD_TIME_OF_DAY_TIME",
                                                   ReturnedType = "TIME_OF_DAY"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "ADD",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.DATE_AND_TIME,
                                                      ElementaryType.TIME
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.ADD_DATE_AND_TIME_TIME",
                                                   ReturnedType = "DATE_AND_TIME"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "ADD",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.TIME,
                                                      ElementaryType.DATE_AND_TIME
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.ADD_DATE_AND_TIME_TIME",
                                                   ReturnedType = "DATE_AND_TIME"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "ADD",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.TIME,
                                                      ElementaryType.DATE_AND_TIME
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.ADD_DATE_AND_TIME_TIME",
                                                   ReturnedType = "DATE_AND_TIME"
                                               }
                        },
                    new OverloadTestData
                        {
                            FuncName = "ADD",
                            InputParamTypes = new List<IType>
                                                  {
                                                      ElementaryType.WORD,
                                                      ElementaryType.WORD
                                                  },
                            ExpectedFunc = new ExpectedFunc
                                               {
                                                   TranslatedName = "StandardFunctions.ADD",
                                                   ReturnedType = "WORD"
                                               }
                        }
                };
            // The generated DIV cases are appended after the hand-written ones, making 7 + 16 = 23
            // cases in all.
            testData.AddRange(GetTestDataForDiv());
            return testData;
        }

        /// <summary>
        /// Generates every ordered pair from ANY_REAL, ANY_INT, REAL and INT, giving 4 × 4 = 16
        /// cases. The expected overload and return type are derived from each pair rather than
        /// listed by hand.
        /// </summary>
        private List<OverloadTestData> GetTestDataForDiv()
        {
            var testData = new List<OverloadTestData>();

            string funcName = "DIV";

            var types = new List<ElementaryType> { ElementaryType.ANY_REAL, ElementaryType.ANY_INT, ElementaryType.REAL, ElementaryType.INT };
            foreach (var type1 in types)
            {
                foreach (var type2 in types)
                {
                    // The integer overload is expected only when both types pass
                    // IsDerivedFrom(ANY_INT). Any other pair, including a mixed pair, expects
                    // DIV_REAL_REAL.
                    bool isBothInt = type1.IsDerivedFrom(ElementaryType.ANY_INT) && type2.IsDerivedFrom(ElementaryType.ANY_INT);
                    string funcNameWithOver = isBothInt ? "DIV_INT_INT" : "DIV_REAL_REAL";
                    string resultType;
                    if (isBothInt)
                    {
                        // A concrete result is expected only when neither argument is generic. For
                        // example, an integer pair containing ANY_INT expects ANY_INT, while a
                        // pair of two non-generic integer types expects INT.
                        resultType = !type1.IsGenericType && !type2.IsGenericType ? "INT" : "ANY_INT";
                    }
                    else
                    {
                        // The same rule applies on the real side: a non-generic pair expects REAL,
                        // and a pair with any generic member expects ANY_REAL.
                        resultType = !type1.IsGenericType && !type2.IsGenericType ? "REAL" : "ANY_REAL";
                    }

                    var data = new OverloadTestData
                    {
                        FuncName = funcName,
                        InputParamTypes = new List<IType>
                                                  {
                                                      type1,
                                                      type2,
                                                  },
                        ExpectedFunc = new ExpectedFunc
                        {
                            TranslatedName = "StandardFunctions." + funcNameWithOver,
                            ReturnedType = resultType
                        }
                    };

                    testData.Add(data);
                }
            }

            return testData;
        }

        /// <summary>
        /// Expected outcome of one resolution. The return type is held as a type-name string so it
        /// can be compared with the resolved type's Name.
        /// </summary>
        private struct ExpectedFunc
        {
            public string TranslatedName;
            public string ReturnedType;
        }

        /// <summary>
        /// One case: the function name to look up, the argument types in call order, and the
        /// expected outcome.
        /// </summary>
        private class OverloadTestData
        {
            public string FuncName;
            public List<IType> InputParamTypes;
            public ExpectedFunc ExpectedFunc;
        }
    }
}
