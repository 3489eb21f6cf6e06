/*
 * Exposes item and visual types, looked up by name from the types manager, as static members. Init
 * fills four public fields from the manager passed to it. The other types are properties that
 * fetch from TypesManager.Instance on first read and keep the result in a private static field.
 * Init first nulls the non-public static fields whose type is assignable to TypeBase, so after
 * Init the lazy properties fetch again instead of returning types from an earlier load.
 */
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Common
{
    public class CommonItems
    {
        #region Item Types

        public static ItemType IndependentItem;
        public static ItemType Item;
        public static ItemType RootItem;
        public static ItemType GroupItem;

        #endregion

        #region implementation

        internal static void Init(TypesManager typesManager)
        {
            // Selects non-public static fields whose declared type is TypeBase or derives from it;
            // public fields never match, so only private backing fields such as those of the lazy
            // properties are reset.
            foreach (var field in
                      from field in typeof(CommonItems).GetFields(BindingFlags.NonPublic | BindingFlags.Static) 
                      where typeof (TypeBase).IsAssignableFrom(field.FieldType) select field)
            {
                // SetValue with a null target writes the static field, and the null value makes
                // the next property read perform its lookup again.
                field.SetValue(null, null);
            }

            // These four come from the typesManager argument, while the lazy properties below
            // always use TypesManager.Instance.
            IndependentItem = typesManager.GetItemType("IndependentItem");
            Item = typesManager.GetItemType("Item");
            RootItem = typesManager.GetItemType("RootItem");
            GroupItem = typesManager.GetItemType("GroupItem");
        }

        /// <summary>
        /// This is the backing cache for TypeDeclaration, and Init clears it.
        /// </summary>
        private static ItemType _typeDeclaration;
        public static ItemType TypeDeclaration
        {
            get
            {
                // The ?? assignment fetches once and reuses the field afterward; if the lookup
                // yields null, nothing is cached and every read repeats the lookup.
                return _typeDeclaration ?? (_typeDeclaration = TypesManager.Instance.GetItemType("TypeDeclaration"));
            }
        }

        private static ItemType _projectIncludedLibraries;
        public static ItemType ProjectIncludedLibraries
        {
            get
            {
                // The lookup key is the dotted name "SelbeLia.ProjectIncludedLibraries", whereas
                // IncludedLibraries uses the bare "IncludedLibraries", so the two are separate
                // lookups.
                return _projectIncludedLibraries ??
                    (_projectIncludedLibraries = TypesManager.Instance.GetItemType(
                    "SelbeLia.ProjectIncludedLibraries"));
            }
        }

        private static ItemType _externalLibrary;
        public static ItemType ExternalLibrary
        {
            get
            {
                return _externalLibrary ??
                      (_externalLibrary = TypesManager.Instance.GetItemType(
                   "ExternalLibrary"));
            }
        }

        private static ItemType _externalOrProjectLibrary;
        public static ItemType ExternalOrProjectLibrary
        {
            get
            {
                return _externalOrProjectLibrary ??
                       (_externalOrProjectLibrary = TypesManager.Instance.GetItemType(
                    "ExternalOrProjectLibrary"));
            }
        }

        private static ItemType _projectLibrary;
        public static ItemType ProjectLibrary
        {
            get
            {
                return _projectLibrary ??
                    (_projectLibrary = TypesManager.Instance.GetItemType(
                    "SelbeLia.ProjectLibrary"));
            }
        }

        private static ItemType _classDeclaration;
        public static ItemType ClassDeclaration
        {
            get
            {
                return _classDeclaration ??
                    (_classDeclaration = TypesManager.Instance.GetItemType(
                    "ClassDeclaration"));
            }
        }

        /// <summary>
        /// This is one of two visual-type caches, along with _commonEditor, and is filled through
        /// GetVisualType rather than GetItemType.
        /// </summary>
        private static VisualType _internalElement;
        public static VisualType InternalElement
        {
            get
            {
                return _internalElement ??
                    (_internalElement = TypesManager.Instance.GetVisualType(
                    "InternalElement"));
            }
        }

        private static ItemType _includedLibraries;
        public static ItemType IncludedLibraries
        {
            get
            {
                return _includedLibraries ?? (_includedLibraries = TypesManager.Instance.GetItemType(
                    "IncludedLibraries"));
            }
        }

        private static ItemType _var;
        public static ItemType Var
        {
            get
            {
                return _var ??
                       (_var = TypesManager.Instance.GetItemType(
                    "SelbeLia.Var"));
            }
        }

        private static VisualType _commonEditor;
        public static VisualType CommonEditor
        {
            get
            {
                return _commonEditor ?? (_commonEditor = TypesManager.Instance.GetVisualType(
                    "AlvaVio.CommonEditor"));
            }
        }

        private static ItemType _theme;
        public static ItemType Theme
        {
            get
            {
                return _theme ??
                       (_theme = TypesManager.Instance.GetItemType(
                    "Common.Theme"));
            }
        }

        #endregion
    }
}
