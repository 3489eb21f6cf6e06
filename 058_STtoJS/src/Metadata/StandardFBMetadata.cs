/*
 * Holds a static list of function-block metadata that the static constructor fills once, before
 * the class is first used. The list starts with one entry, RS, whose variables are all BOOL. Other
 * code reads it through the public FBMetadata property, whose public setter also lets callers
 * replace the whole list.
 */
namespace STtoJS.Metadata
{
    using System;
    using System.Collections.Generic;

    using TranslatorST.Metadata;
    using TranslatorST.Var;

    /// <summary>
    /// Class that allows you to create metadata about standard functions.
    /// </summary>
    internal static class StandardFBMetadata
    {
        /// <summary>
        /// Create metadata about standard functions.
        /// </summary>
        static StandardFBMetadata()
        {
            // The list is built fresh when the type initializes. A later assignment through the
            // setter replaces it, so readers then no longer see the RS entry.
            FBMetadata = new List<FBMetadata>();
            // RS declares its variables in the order EnO, Q1, S, R1. Q1 is the only output and the
            // other three are inputs.
            FBMetadata.Add(
                new FBMetadata
                {
                    Name = "RS",
                    VarMetadata =
                    {
                        new VarMetadata
                        {
                            // All four variables get the same HashCode literal; nothing here
                            // computes it from the variable.
                            Access = AccessEnum.Input,
                            HashCode = 1081700970,
                            Name = "EnO",
                            Type = "BOOL"
                        },
                        new VarMetadata
                        {
                            Access = AccessEnum.Output,
                            HashCode = 1081700970,
                            Name = "Q1",
                            Type = "BOOL"
                        },
                        new VarMetadata
                        {
                            Access = AccessEnum.Input,
                            HashCode = 1081700970,
                            Name = "S",
                            Type = "BOOL"
                        },
                        new VarMetadata
                        {
                            Access = AccessEnum.Input,
                            HashCode = 1081700970,
                            Name = "R1",
                            Type = "BOOL"
                        }
                    }
                });
        }

        /// <summary>
        /// Metadata of function blocks and functions.
        /// </summary>
        public static List<FBMetadata> FBMetadata { get; set; }
    }
}
