/*
 * Specialises Var for variables bound to a direct address (DirectVariable), whose location text
 * also serves as a name. Access is limited to Local or Global, and unlike the base class, setting
 * Global adds nothing to any namespace. Read and write registration depend on the location kind
 * rather than on Access.
 */
using System;
using TranslatorST.DataTypes.Specification;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Var
{
    [Serializable]
    public class LocatedVar : Var
    {
        public DirectVariable Location { get; }

        protected internal LocatedVar(string name, ISpecInit type, DirectVariable location) : base(name, type)
        {
            Location = location;
            // With no declared name, the base name takes the location text, because Name here is
            // the hiding property below.
            if (name == null)
                base.Name = Name;
        }

        /// <summary>
        /// Hides Var.Name: code holding a Var reference gets the declared name, while code holding
        /// a LocatedVar gets the location text.
        /// </summary>
        public new string Name
        {
            get { return Location.ToString(); }
        }

        public override IVarTranslator VarTranslator {
            get { return Settings.GetTranslationSettings.Savers.GetLocatedSaver(this, Retain); }
        }

        /// <summary>
        /// Only Local and Global are allowed for located variables; anything else throws.
        /// </summary>
        public override void SetAccess(AccessEnum access)
        {
            if (access != AccessEnum.Local && access != AccessEnum.Global)
                throw new NotSupportedException();

            Access = access;
        }

        protected override void CheckAccses()
        {
            ParserState.AddCurReadVar(base.Name, this);
            ParserState.AddCurReadVar(Name, this);

            switch (Location.Location)
            {
                case DirectVariable.LocationEnum.I:
                {
                    break;
                }
                case DirectVariable.LocationEnum.M:
                case DirectVariable.LocationEnum.Q:
                {
                    if (base.Name != Name)
                        ParserState.AddCurWriteVar(base.Name, this);
                    ParserState.AddCurWriteVar(Name, this);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override string ToString()
        {
            return Location.ToString();
        }
    }
}
