/*
 * Holds one read-only declaration, either a parameter or a local, with its name, type text and
 * initial value as strings. The constructor chosen decides the kind.
 */
using System;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services
{
    public class Decl
    {
        public readonly string Name;
        public readonly string InitialValue;
        public readonly bool IsParam;
        public readonly string Type;
        public readonly SelbeLia.Types.AccessTypes ParamAccess;
        public readonly SelbeLia.Types.LocalAccessTypes LocalAccess;
        public readonly SelbeLia.Types.ModifierTypes ModifierType;

        /// <summary>
        /// Builds a parameter: LocalAccess keeps its default and the modifier is forced to NONE.
        /// </summary>
        public Decl(string name, string type, string value, AccessTypes paramAccess)
        {
            this.Name = name;
            this.Type = type;
            this.InitialValue = value;
            this.ParamAccess = paramAccess;
            this.IsParam = true;
            this.ModifierType = SelbeLia.Types.ModifierTypes.NONE;
        }

        /// <summary>
        /// Builds a local: ParamAccess keeps its default, and the modifier defaults to NONE unless
        /// one is given.
        /// </summary>
        public Decl(string name, string type, string value, LocalAccessTypes localAccess, ModifierTypes modifierType = ModifierTypes.NONE)
        {
            this.Name = name;
            this.Type = type;
            this.InitialValue = value;
            this.LocalAccess = localAccess;
            this.IsParam = false;
            this.ModifierType = modifierType;
        }

        /// <summary>
        /// Parameters return their access value unchanged, while locals add 10, so a local whose
        /// access casts to 2 gives 12. The two ranges stay apart only while AccessTypes values stay
        /// below 10.
        /// </summary>
        public int GroupKey
        {
            get
            {
                if (!this.IsParam)
                    return 10 + (int)LocalAccess;
                return (int)this.ParamAccess;
            }
        }
    }
}
