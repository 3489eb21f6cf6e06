/*
 * Turns a set of declarations into Structured Text VAR sections. Each Decl is keyed by its Name.
 * GetDeclarationsText groups the declarations by Decl.GroupKey in ascending order, so inputs (0),
 * in-outs (1) and outputs (2) come before locals (10 plus the local access value). Each group is
 * split again into one section per modifier. Names that already exist as declaration or parameter
 * children of the POU item are left out, and a section left with no lines is not written at all.
 */
namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    using AlvaVio.Framework.Core.Common;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Library;
    using AlvaVio.Library.Linq;
    using SelbeLia.Scheme.Helper;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Types;

    /// <summary>
    /// Коллекция объявлений
    /// </summary>
    public class DeclCollection : IndexedCollection<string, Decl>
    {
        /// <summary>
        /// The name is the key, so looking a name up in this collection matches it against
        /// Decl.Name.
        /// </summary>
        protected override string GetKeyForItem(Decl item)
        {
            return item.Name;
        }

        public string GetDeclarationsText(ItemInstance pouItem, bool isGlobal = false)
        {
            var text = new StringBuilder();

            // Example: with an Output parameter (key 2), an Input parameter (key 0) and a local
            // (key 10 or more), the input section is written first, then the output section, then
            // the locals.
            var groupedDecls = this.GroupBy(decl => decl.GroupKey).OrderBy(decls => decls.Key);
            foreach (var group in groupedDecls)
            {
                text.Append(InternalGetDeclarationsText(pouItem, group.ToList(), isGlobal));
            }
            return text.ToString();
        }

        private string InternalGetDeclarationsText(ItemInstance pouItem, List<Decl> declarations, bool isGlobal = false)
        {
            // Every declaration in the group has the same GroupKey, so the first one decides the
            // section kind for all of them.
            var firstDecl = declarations.First();
            var isParam = firstDecl.IsParam;
            var localAccess = firstDecl.LocalAccess;
            var paramAccess = firstDecl.ParamAccess;
            // Under the debug profile, or when the POU item is a function or condition, Temp
            // locals are titled VAR instead of VAR_TEMP. This changes only the title chosen below,
            // not the grouping that has already been done.
            if (!isParam && localAccess == LocalAccessTypes.Temp)
            {
                if (CommonSettings.IsDebugProfile || (pouItem != null && ItemTypeChecker.IsFunctionOrCondition(pouItem)))
                {
                    localAccess = LocalAccessTypes.Local;
                }
            }

            // Built once per group and passed to every modifier pass, so the same names are
            // skipped in every section.
            var existList = GetExistDeclList(pouItem);

            var declTitle = GetDeclarationsTitle(isParam, paramAccess, localAccess, isGlobal);
            // Sections inside one group follow this order: NON_RETAIN, RETAIN, CONSTANT, then no
            // modifier. A declaration whose ModifierType is none of these four is written in none
            // of the sections.
            List<ModifierTypes> modifiers = new List<ModifierTypes>
            {
                ModifierTypes.NON_RETAIN, ModifierTypes.RETAIN,
                ModifierTypes.CONSTANT, ModifierTypes.NONE
            };
            var text = new StringBuilder();
            foreach (var modifier in modifiers)
            {
                var declarationsText =
                    GetDeclarationsText(declarations.Where(d => d.ModifierType == modifier), existList);
                var section = GetDeclatationSection(declarationsText, modifier, declTitle);

                text.Append(section);
            }

            return text.ToString();
        }

        public static string GetDeclatationSection(string declarations, ModifierTypes modifier, string title)
        {
            // An empty body yields no text at all, so there is no header and no END_VAR for a
            // modifier that has no declarations.
            if (declarations.IsEmpty()) return "";

            var sModifier = modifier.ToStr();

            var text = new StringBuilder();
            text.AppendLine($"{title} {sModifier}");
            text.Append(declarations);
            // Each section closes with END_VAR followed by a blank line, using CRLF line endings.
            text.Append("END_VAR\r\n\r\n");
            return text.ToString();
        }

        private string GetDeclarationsText(IEnumerable<Decl> declarations, List<string> existList)
        {
            var text = new StringBuilder();
            foreach (var declaration in declarations)
            {
                this.AddDeclarationText(text, declaration, existList);
            }
            return text.ToString();
        }

        private void AddDeclarationText(StringBuilder text, Decl decl, List<string> existList)
        {
            // The comparison is exact, case-sensitive string equality against the display names
            // collected by GetExistDeclList.
            if (existList.Contains(decl.Name))
            {
                return;
            }

            text.Append(decl.Name + ": " + decl.Type);
            // The edge text is written after the type only when EdgeType converts to a non-empty
            // string.
            if (!decl.EdgeType.ToStr().IsEmpty())
            {
                text.Append(" " + decl.EdgeType.ToStr());
            }
            // Example: Name "x", Type "INT" and InitialValue "5" give "x: INT:=5;". An
            // InitialValue of " := 5" already has the operator, so it is appended as is and gives
            // "x: INT := 5;".
            if (!string.IsNullOrEmpty(decl.InitialValue))
            {
                if (!decl.InitialValue.TrimStart().StartsWith(":="))
                    text.Append(":=");
                text.Append(decl.InitialValue);
            }
            text.AppendLine(";");
        }

        private List<string> GetExistDeclList(ItemInstance pouItem)
        {
            var _return = new List<string>();
            // Without a POU item, or without its POUTypeService, no names are excluded.
            if (pouItem == null) return _return;
            var pous = pouItem.GetService<POUTypeService>();
            if (pous == null) return _return;

            // Collects names from both the declaration children and the parameter children, so a
            // name found in either is skipped.
            _return
                .AddRange(pous.DeclarationInstance.ManagementService.GetUngroupedChilds(true)
                    .Select(c => c.DisplayName.ToST()));

            _return
                .AddRange(pous.ParametersInstance.ManagementService.GetUngroupedChilds(true)
                    .Select(c => c.DisplayName.ToST()));

            return _return;
        }

        private string GetDeclarationsTitle(bool isParam, AccessTypes paramAccess, LocalAccessTypes localAccess, bool isGlobal)
        {
            // The global flag overrides the parameter or local kind, so every group is titled
            // VAR_GLOBAL.
            if (isGlobal)
            {
                return "VAR_GLOBAL";
            }
            if (!isParam)
            {
                return localAccess != LocalAccessTypes.Temp ? "VAR" : "VAR_TEMP";
            }

            switch (paramAccess)
            {
                case AccessTypes.InOut:
                    return "VAR_IN_OUT";
                case AccessTypes.Output:
                    return "VAR_OUTPUT";
                // Every access other than InOut or Output is written as an input section, as
                // Decl.GroupKey groups it with the inputs.
                default:
                    return "VAR_INPUT";
            }
        }
    }
}
