/*
 * Resolves a dotted name step by step, caching the object reached and splitting the names into
 * resolved and leftover parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TranslatorST.Parser.BaseParser;
 
namespace TranslatorST.NameSpace
{
    [Serializable]
    public class PouName
    {
        public readonly List<string> Names;
        [NonSerialized]
        private readonly ParserStateClass _parserState;

        public string[] CheckedNames { get; private set; }
        public string[] RestNames { get; private set; }

        public PouName(List<string> names, ParserStateClass parserState)
        {
            Names = names;
            _parserState = parserState;
        }

        internal object POU;

        public object GetPou<TPreferable>()
            where TPreferable: class
        {
            // A cached result returns at once, leaving CheckedNames and RestNames from the earlier
            // walk.
            if (POU != null)
                return POU;
            int index = 0;
            NameSpace ns = null;
            bool isXRef = false;
            for (int i = 0; i < Names.Count; i++)
            {
                string name = Names[i];
                if (!isXRef)
                {
                    // The first name is looked up in the parser state and later ones in the
                    // namespace reached so far; a failure here leaves POU null.
                    POU = i == 0 ? _parserState.GetPou<TPreferable>(name) : ns.GetPou<TPreferable>(name, false);
                    if (POU == null)
                        break;
                }
                isXRef = false;
                ++index;

                var optionalNs = POU as NameSpace;
                if (optionalNs != null)
                {
                    ns = optionalNs;
                    continue;
                }

                // An object that is not a namespace is converted, and the next name is looked up
                // in that namespace; a hit becomes the next step without a repeated lookup.
                // Example: for fb.x.y, with x found in fb's namespace and x not convertible,
                // CheckedNames is [fb, x] and RestNames is [y].
                ns = NameSpace.AsNameSpace(POU);

                if (ns == null || i + 1 == Names.Count)
                    break;

                object xref = ns.GetPou<TPreferable>(Names[i + 1], false);
                    if(xref == null)
                        break;

                POU = xref;
                isXRef = true;
            }
            CheckedNames = new string[index];
            Names.CopyTo(0, CheckedNames, 0, index);
            RestNames = new string[Names.Count - index];
            Names.CopyTo(index, RestNames, 0, Names.Count - index);
            return POU;
        }

        public override string ToString() => Names.Aggregate((res, next) => res + "." + next);
    }
}
