/*
 * Defines the built-in function blocks the translator knows: edge detectors, bistables, counters,
 * timers and an archive block. Each block is described only by its named, typed input and output
 * variables. Each entry is built through the setter-only InputParams and OutputParams properties.
 * These mark every variable's access direction, add an implicit EN input or ENO output, and append
 * everything to the inherited Params list. The static constructor builds all entries once and
 * indexes them by Name in StandartFBs, so callers look blocks up by name. Printing is handed to
 * the printer held in the translation settings.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    /// <summary>
    /// Serializable covers instance state only. The static StandartFBs registry is not part of a
    /// serialized instance; the static constructor rebuilds it in each process.
    /// </summary>
    [Serializable]
    public class StandartFB : FunctionBlock
    {
        /// <summary>
        /// The object initializers in the static constructor use this constructor. Name and the
        /// parameters are filled in afterwards by the property assignments, in the order they are
        /// written.
        /// </summary>
        public StandartFB()
        {
        }

        /// <summary>
        /// Sets only the name. The block has no inputs, outputs or EN/ENO entries until the
        /// InputParams and OutputParams setters are assigned.
        /// </summary>
        public StandartFB(string name)
        {
            // Name is the key later used by the StandartFBs registry, so it must be set before the
            // block is registered.
            Name = name;
        }

        /// <summary>
        /// This setter-only property hides the inherited InputParams. Reads must go through the
        /// base type, because this property has no getter. Assigning it adds to the inherited
        /// collection instead of replacing it.
        /// </summary>
        public KeyWithPseudonymsDictionary<IVar> InputParams
        {
            // The value's entries are added first, then EN, then the alias table is attached, and
            // only then is Params extended. This way Params sees the finished input set, including
            // EN.
            set
            {
                // Each entry keeps its caller's key. This is the same key the alias table in value
                // refers to, so aliases still match after the copy.
                foreach (var var in value)
                {
                    var item = var.Value;
                    // Every supplied variable is marked Input here, so the definitions in the
                    // table are created with no access and get it only on assignment.
                    item.SetAccess(AccessEnum.Input);
                    base.InputParams.Add(var.Key, item);
                }

                // The enable input is added after the block's own inputs. Its variable is named
                // "EN", while its key comes from StandartFunction.EN.Name, so lookups must use
                // that key.
                var enVar = Var.Var.CreateVar("EN", ElementaryType.BOOL);
                // EN is marked Input just like the declared inputs, so consumers that filter by
                // access treat it as a normal input.
                enVar.SetAccess(AccessEnum.Input);
                base.InputParams.Add(StandartFunction.EN.Name, enVar);
                // The cast assumes the inherited collection is a KeyWithPseudonymsDictionary at
                // run time. Any other type throws InvalidCastException here.
                var temp = (KeyWithPseudonymsDictionary<IVar>) base.InputParams;
                // Only the alias table of value is carried over, not the dictionary object itself.
                // For SR, this makes SET1 and RESET known as other names for S1 and R on the
                // registered block.
                temp.Pseudonyms = value.Pseudonyms;
                // Appends every value in the inherited input collection to Params, not just the
                // ones added in this call. Object initializers run assignments in textual order,
                // so each table entry gets its inputs, with EN, into Params before its outputs.
                Params.AddRange(base.InputParams.Values);
            }
        }

        /// <summary>
        /// Setter-only counterpart for outputs, hiding the inherited OutputParams. It takes a plain
        /// IgnoreKeyCaseDictionary, so no alias table is copied for outputs.
        /// </summary>
        public IgnoreKeyCaseDictionary<IVar> OutputParams
        {
            // Same sequence as the input setter: add the declared outputs, add ENO, then extend
            // Params. There is no pseudonym step.
            set
            {
                // Each output keeps the key it had in the table, such as Q, CV, QU or QD.
                foreach (var var in value)
                {
                    var item = var.Value;
                    // Marking access here means the variables in the table can be shared
                    // definitions whose direction is decided by which property they are assigned
                    // through.
                    item.SetAccess(AccessEnum.Output);
                    base.OutputParams.Add(var.Key, item);
                }

                // ENO gets an initial value of TRUE through SpecInitBase, while EN above gets no
                // initializer. Its variable name is "EnO"; the dictionary key is
                // StandartFunction.ENO.Name.
                var enoVar = Var.Var.CreateVar("EnO", new SpecInitBase(ElementaryType.BOOL, Value.TRUE));
                enoVar.SetAccess(AccessEnum.Output);
                // ENO is added even when value is empty. ArchiveProc, whose output table is empty,
                // therefore still ends with exactly one output, ENO.
                base.OutputParams.Add(StandartFunction.ENO.Name, enoVar);
                // Like the input setter, this appends all current outputs to Params. Worked
                // example for SR: S1 and R plus EN give three inputs, and Q1 plus ENO give two
                // outputs, so the two setters add five entries to Params. For ArchiveProc it is 14
                // inputs plus EN and just ENO, sixteen in all.
                Params.AddRange(base.OutputParams.Values);
            }
        }

        /// <summary>
        /// Registry of the built-in blocks, keyed by Name. It has only a getter, so it is assigned
        /// solely in the static constructor. Every lookup of a given name returns the same instance
        /// and the same IVar objects, so changes made through one lookup are seen by all later
        /// ones.
        /// </summary>
        public static IgnoreKeyCaseDictionary<FunctionBlock> StandartFBs { get; }

        /// <summary>
        /// Runs once, before the first use of StandartFB, whether that is creating an instance or
        /// reading StandartFBs. The entries are themselves StandartFB instances created here, so
        /// the instance setters above run during static initialization.
        /// </summary>
        static StandartFB()
        {
            // Twenty-one definitions. The counter families repeat for several integer types: PV
            // and CV share the chosen type, while CU, R, CD, LD and the Q, QU and QD outputs stay
            // BOOL. The timers take IN as BOOL and PT as TIME and return Q and ET. ArchiveProc
            // declares 14 inputs, with Value typed ANY, and no outputs of its own.
            var stdFBList = new List<FunctionBlock>
            {new StandartFB
            {
                // Entries built with the two-argument KeyWithPseudonymsDictionary constructor
                // supply an alias table next to the variables: here S1 may also be written SET1,
                // and R may be written RESET. Only SR, RS, CTU, CTD and CTUD carry aliases.
                // Entries written with collection-initializer syntax bring no alias table of their
                // own, so the input setter copies whatever Pseudonyms value such a dictionary
                // starts with.
                Name = "SR",
                InputParams = new KeyWithPseudonymsDictionary<IVar>(
                    new Dictionary<string, IVar>
                    {
                        {"S1", Var.Var.CreateVar("S1", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)}
                    },
                    new IgnoreKeyCaseDictionary<List<string>>
                    {
                        {"S1", new List<string> {"SET1"}},
                        {"R", new List<string> {"RESET"}}
                    }),
                OutputParams = new IgnoreKeyCaseDictionary<IVar>
                {
                    {"Q1", Var.Var.CreateVar("Q1", ElementaryType.BOOL)}
                }
            },

                new StandartFB
                {
                    Name = "RS",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>(
                        new Dictionary<string, IVar>
                        {
                            {"S", Var.Var.CreateVar("S", ElementaryType.BOOL)},
                            {"R1", Var.Var.CreateVar("R1", ElementaryType.BOOL)}
                        },
                        new IgnoreKeyCaseDictionary<List<string>>
                        {
                            {"S", new List<string> {"SET"}},
                            {"R1", new List<string> {"RESET1"}}
                        }),
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q1", Var.Var.CreateVar("Q1", ElementaryType.BOOL)}
                    }
                },

                new StandartFB
                {
                    Name = "R_TRIG",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CLK", Var.Var.CreateVar("CLK", ElementaryType.BOOL)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)}
                    }
                },

                new StandartFB
                {
                    Name = "F_TRIG",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CLK", Var.Var.CreateVar("CLK", ElementaryType.BOOL)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)}
                    }
                }
                ,

                new StandartFB
                {
                    Name = "CTU",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>(
                        new Dictionary<string, IVar>
                        {
                            {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                            {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                            {"PV", Var.Var.CreateVar("PV", ElementaryType.INT)},
                        },
                        new IgnoreKeyCaseDictionary<List<string>>
                        {
                            {"R", new List<string> {"RESET"}}
                        }),
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.INT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTU_DINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.DINT)},
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.DINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTU_LINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.LINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.LINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTU_UDINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.UDINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.UDINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTU_ULINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.ULINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.ULINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTD",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>(
                        new Dictionary<string, IVar>
                        {
                            {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                            {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                            {"PV", Var.Var.CreateVar("PV", ElementaryType.INT)},
                        },
                        new IgnoreKeyCaseDictionary<List<string>>
                        {
                            {"LD", new List<string> {"LOAD"}}
                        }),
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.INT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTD_DINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.DINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.DINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTD_LINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.LINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.LINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTD_UDINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.UDINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.UDINT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTUD",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>(
                        new Dictionary<string, IVar>
                        {
                            {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                            {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                            {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                            {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                            {"PV", Var.Var.CreateVar("PV", ElementaryType.INT)},
                        },
                        new IgnoreKeyCaseDictionary<List<string>>
                        {
                            {"R", new List<string> {"RESET"}},
                            {"LD", new List<string> {"LOAD"}}
                        }),
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"QU", Var.Var.CreateVar("QU", ElementaryType.BOOL)},
                        {"QD", Var.Var.CreateVar("QD", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.INT)},
                    }
                },
                new StandartFB
                {
                    Name = "CTUD_DINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.DINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"QU", Var.Var.CreateVar("QU", ElementaryType.BOOL)},
                        {"QD", Var.Var.CreateVar("QD", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.DINT)}
                    }
                },
                new StandartFB
                {
                    Name = "CTUD_LINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.LINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"QU", Var.Var.CreateVar("QU", ElementaryType.BOOL)},
                        {"QD", Var.Var.CreateVar("QD", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.LINT)}
                    }
                },
                new StandartFB
                {
                    Name = "CTUD_ULINT",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"CU", Var.Var.CreateVar("CU", ElementaryType.BOOL)},
                        {"R", Var.Var.CreateVar("R", ElementaryType.BOOL)},
                        {"CD", Var.Var.CreateVar("CD", ElementaryType.BOOL)},
                        {"LD", Var.Var.CreateVar("LD", ElementaryType.BOOL)},
                        {"PV", Var.Var.CreateVar("PV", ElementaryType.ULINT)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"QU", Var.Var.CreateVar("QU", ElementaryType.BOOL)},
                        {"QD", Var.Var.CreateVar("QD", ElementaryType.BOOL)},
                        {"CV", Var.Var.CreateVar("CV", ElementaryType.ULINT)}
                    }
                },
                new StandartFB
                {
                    Name = "TP",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"IN", Var.Var.CreateVar("IN", ElementaryType.BOOL)},
                        {"PT", Var.Var.CreateVar("PT", ElementaryType.TIME)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"ET", Var.Var.CreateVar("ET", ElementaryType.TIME)}
                    }
                },
                new StandartFB
                {
                    Name = "TON",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"IN", Var.Var.CreateVar("IN", ElementaryType.BOOL)},
                        {"PT", Var.Var.CreateVar("PT", ElementaryType.TIME)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"ET", Var.Var.CreateVar("ET", ElementaryType.TIME)}
                    }
                },
                new StandartFB
                {
                    Name = "TOF",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"IN", Var.Var.CreateVar("IN", ElementaryType.BOOL)},
                        {"PT", Var.Var.CreateVar("PT", ElementaryType.TIME)}
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                        {"Q", Var.Var.CreateVar("Q", ElementaryType.BOOL)},
                        {"ET", Var.Var.CreateVar("ET", ElementaryType.TIME)}
                    }
                },
                new StandartFB
                {
                    Name = "ArchiveProc",
                    InputParams = new KeyWithPseudonymsDictionary<IVar>
                    {
                        {"Id", Var.Var.CreateVar("Id", ElementaryType.LINT)},
                        {"Name", Var.Var.CreateVar("Name", ElementaryType.STRING)},
                        {"Path", Var.Var.CreateVar("Path", ElementaryType.STRING)},
                        {"Value", Var.Var.CreateVar("Value", ElementaryType.ANY)},
                        {"IsExternal", Var.Var.CreateVar("IsExternal", ElementaryType.BOOL)},
                        {"SourceControllerIndex", Var.Var.CreateVar("SourceControllerIndex", ElementaryType.INT)},
                        {"SourceArchiveId", Var.Var.CreateVar("SourceArchiveId", ElementaryType.INT)},
                        {"SourceId", Var.Var.CreateVar("SourceId", ElementaryType.LINT)},
                        {"SourcePath", Var.Var.CreateVar("SourcePath", ElementaryType.STRING)},
                        {"UseArchiveParams", Var.Var.CreateVar("UseArchiveParams", ElementaryType.BOOL)},
                        {"Deadband", Var.Var.CreateVar("Deadband", ElementaryType.LREAL)},
                        {"WriteByChange", Var.Var.CreateVar("WriteByChange", ElementaryType.BOOL)},
                        {"MinWritePeriod", Var.Var.CreateVar("MinWritePeriod", ElementaryType.TIME)},
                        {"MaxWritePeriod", Var.Var.CreateVar("MaxWritePeriod", ElementaryType.TIME)},
                    },
                    OutputParams = new IgnoreKeyCaseDictionary<IVar>
                    {
                    }
                }
            };

            // The registry is filled only after the whole list is built. By then every Name has
            // been set by its initializer, and each block's EN and ENO are already in place.
            StandartFBs = new IgnoreKeyCaseDictionary<FunctionBlock>();
            // Iterates in list order. Lookups go by key, so the order only matters if two entries
            // share a Name.
            foreach (var fb in stdFBList)
            {
                // Keyed by the block's Name, so a lookup with a block type name such as "TON" or
                // "CTU_DINT" finds its definition, including EN and ENO.
                StandartFBs.Add(fb.Name, fb);
            }
        }

        /// <summary>
        /// Expression-bodied, so the printer is read from Settings.GetTranslationSettings on every
        /// access rather than captured once. Changing the settings changes how every StandartFB
        /// prints from then on.
        /// </summary>
        public override IStaticFunctionBlockPrinter FunctionBlockPrinter =>
            Settings.GetTranslationSettings.StandardFunctionBlockPrinter;
    }
}
