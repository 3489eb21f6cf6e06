/*
 * Wraps an inner resolver, passing name lookups through and returning null or an empty namespace
 * list when none is set, and tracks which POU definitions are being resolved to catch recursive
 * definitions. Push appends an element to a static list shared by all instances under a lock and
 * Pop removes it; finding an element already in the list raises a semantic error. Error reporting
 * converts parser errors into compile errors with a line;column place.
 */
namespace TranslatorST.Parser
{
    using System;
    using System.Collections.Generic;

    using AlvaVio.Framework.Core.DataModel.Messages;
    using TranslatorST.Errors;
    using TranslatorST.Properties;

    /// <summary>
    /// Обертка над резолвером, отслеживающая рекурсию в определениях ПОУ
    /// </summary>
    internal class ProtectedResolver : IResolver
    {
        /// <summary>
        /// Chain of elements currently being resolved, shared across all instances and guarded by
        /// locking on itself.
        /// </summary>
        private static readonly LinkedList<ResolvedElement> Resolving = new LinkedList<ResolvedElement>();

        /// <summary>
        /// Element found to recur, kept so that the matching Pop, and any repeated Push of it,
        /// raise the recursion error too.
        /// </summary>
        private static ResolvedElement _recursiveElement;

        internal IResolver _resolver;

        /// <summary>
        /// Element of the last Push on this instance, the one Pop removes.
        /// </summary>
        private ResolvedElement _resolvingPOU;

        public object Resolve(object id, string pou, bool isNamespace, out object pouID)
        {
            if (_resolver == null)
            {
                pouID = null;
                return null;
            }

            if (id != null)
            {
                return _resolver.Resolve(id, pou, isNamespace, out pouID);
            }

            // Without an id the lookup falls back to a global search by the POU name.
            return _resolver.FindGlobal(pou, out pouID);
        }

        public object FindGlobal(string name, out object pouID)
        {
            if (_resolver == null)
            {
                pouID = null;
                return null;
            }

            return _resolver.FindGlobal(name, out pouID);
        }

        public List<string> GetCurrentNameSpace()
        {
            if (_resolver != null)
            {
                return _resolver.GetCurrentNameSpace();
            }

            return new List<string>();
        }

        public void PopCurrentResolvingElement()
        {
            lock (Resolving)
            {
                // Example: Push A, Push B, Push A marks A as recursive and removes it; a Pop while
                // this instance's current element is A then clears the mark and raises the error
                // again.
                if (_resolvingPOU != null && _recursiveElement == _resolvingPOU)
                {
                    if (Resolving.Count != 0 && _recursiveElement == Resolving.Last.Value)
                    {
                        Resolving.RemoveLast();
                    }

                    _recursiveElement = null;
                    throw new SemanticErrorMessage(
                        null,
                        null,
                        "ST.SemanticError.RecursionInDefinition",
                        new string[] { _resolvingPOU.ToString() });
                }

                // Removes the first matching element; nothing happens if it is not in the chain.
                Resolving.Remove(_resolvingPOU);
            }
        }

        public void PushCurrentResolvingElement(ResolvedElement pou)
        {
            lock (Resolving)
            {
                _resolvingPOU = pou;
                if (_recursiveElement == pou)
                {
                    throw new SemanticErrorMessage(
                        null,
                        null,
                        "ST.SemanticError.RecursionInDefinition",
                        new string[] { pou.ToString() });
                }

                // Being in the chain already means the definition depends on itself, directly or
                // through other POUs.
                if (Resolving.Contains(pou))
                {
                    _recursiveElement = pou;
                    Resolving.Remove(pou);
                    throw new SemanticErrorMessage(
                        null,
                        null,
                        "ST.SemanticError.RecursionInDefinition",
                        new string[] { pou.ToString() });
                }

                Resolving.AddLast(pou);
            }
        }

        public CompileError GetCompileError(ParserError error)
        {
            int line = 0;
            int column = 0;
            string part = "";
            // Without a region the place stays "0;0" and the part label stays empty.
            if (error.Region != null)
            {
                line = error.Region.Line;
                column = error.Region.Column;
                part = Resources.ProtectedResolver_GetCompileError_Код;
            }

            return new CompileError
            {
                ErrorMessage = error.ErrorMessage,
                Code = error.GetSTCode,
                Module = "",
                Declaration = error.Declaration,
                Part = part,
                Place = line + ";" + column
            };
        }

        /// <summary>
        /// Разрешаемый элемент: пространство имен и имя ПОУ
        /// </summary>
        internal class ResolvedElement
        {
            private readonly object _nameSpaceID;

            private readonly string _pouName;

            public ResolvedElement(object nameSpaceID, string pouName)
            {
                _nameSpaceID = nameSpaceID;
                _pouName = pouName;
            }

            public static bool operator ==(ResolvedElement left, ResolvedElement right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(ResolvedElement left, ResolvedElement right)
            {
                return !Equals(left, right);
            }

            /// <summary>
            /// Only exact ResolvedElement instances compare equal; null or other types give false.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj != null && obj.GetType() == typeof(ResolvedElement) && Equals((ResolvedElement)obj);
            }

            public bool Equals(ResolvedElement other)
            {
                // Namespace ids compare with object equality and POU names ignore case, so < ns :
                // Motor > and < ns : MOTOR > count as the same element.
                return Equals(other._nameSpaceID, _nameSpaceID)
                    && string.Equals(other._pouName, _pouName, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                return ((_nameSpaceID != null ? _nameSpaceID.GetHashCode() : 0) * 397)
                    ^ (_pouName != null ? _pouName.GetHashCode() : 0);
            }

            public override string ToString()
            {
                return string.Format("< {0} : {1} >", _nameSpaceID, _pouName);
            }
        }
    }
}
