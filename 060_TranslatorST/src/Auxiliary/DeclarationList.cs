/*
 * Lets a list of declarations be checked and emitted as one declaration. CheckDeclare runs each
 * member's check in list order. Declare and Name join the members' results. The list passed to the
 * constructor is kept by reference, so later changes to it show up here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TranslatorST.Auxiliary
{
    [Serializable]
    public class DeclarationList : IDeclarationDecorator
    {
        internal readonly List<IDeclarationDecorator> Declarations;

        public DeclarationList(List<IDeclarationDecorator> declarations)
        {
            Declarations = declarations;
        }

        public void CheckDeclare()
        {
            Declarations.ForEach(d => d.CheckDeclare());
        }

        public string Declare()
        {
            // Each member's text gets a newline before it, so members returning "a" and "b" give
            // "\na\nb". An empty list gives an empty string.
            return Declarations.Aggregate(string.Empty, (res, decl) => res + "\n" + decl.Declare());
        }

        public string Name
        {
            get { return Declarations.Aggregate(string.Empty, (res, decl) => res + "\n" + decl.Name); }
        }

        public object Tag
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
    }
}
