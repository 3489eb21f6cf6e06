/*
 * Wraps a dotted name that must denote a namespace, or an object convertible to one, and resolves
 * it lazily when first needed.
 */
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using static TranslatorST.Parser.BaseParser;
 
namespace TranslatorST.NameSpace
{
    public class PouAsNameSpace : IDeclarationDecorator
    {
        private readonly PouName _pouName;
        private readonly ParserStateClass _parserState;
        private NameSpace _nameSpace;

        public string Name => _pouName.ToString();

        public PouAsNameSpace(PouName pouName, ParserStateClass parserState)
        {
            _pouName = pouName;
            _parserState = parserState;
        }

        protected internal NameSpace NameSpace => _nameSpace ?? (_nameSpace = CreateNameSpace());

        protected virtual NameSpace CreateNameSpace()
        {
            _pouName.GetPou<NameSpace>();
            if (_pouName.POU == null || _pouName.RestNames.Length > 0)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownVar", new[] { Name });
            // The lookup may land on an object that is not a namespace; AsNameSpace converts it,
            // and a null result is reported with the same unknown-name error.
            _nameSpace = NameSpace.AsNameSpace(_pouName.POU);
            if (_nameSpace == null)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownVar", new[] { Name });
            return _nameSpace;
        }

        /// <summary>
        /// Checking forces resolution and registers the namespace with the parser state; Declare
        /// produces no text.
        /// </summary>
        public void CheckDeclare() => _parserState.UseNameSpace(NameSpace);

        public string Declare() => string.Empty;

        public object Tag { get; set; }
    }
}
