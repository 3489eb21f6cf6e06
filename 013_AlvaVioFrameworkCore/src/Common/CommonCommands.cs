/*
 * Holds string identifiers for editor commands as public constants. They cover library, clipboard,
 * undo/redo, item insertion and movement, navigation, search, link and wizard commands. Nothing
 * here runs a command; the strings only name one, so code that sends a command and code that
 * receives it agree by using the same constant. Some values carry a dotted prefix such as
 * "ApplicationCommands." or "ItemsManagement." and others are bare names, and a constant's name
 * does not always match its value.
 */
namespace AlvaVio.Framework.Core.Common
{
    /// <summary>
    /// Every member is const, so C# copies each value into any assembly that uses it, and changing
    /// a value means rebuilding every assembly that references it.
    /// </summary>
    public class CommonCommands
    {
        /// <summary>
        /// The library commands use the "ExternalLibrary." prefix, except CopyToLibrary, whose
        /// value is the bare name.
        /// </summary>
        public const string ExternalLibraryRefresh = "ExternalLibrary.Refresh";
        public const string ExternalLibrarySaveChanges = "ExternalLibrary.SaveChanges";
        public const string ExternalLibraryInclude = "ExternalLibrary.Include";
        public const string CopyToLibrary = "CopyToLibrary";

        /// <summary>
        /// All of these carry the "ApplicationCommands." prefix except DuplicateCommand, whose
        /// value is "DuplicateItems" rather than its constant name.
        /// </summary>
        public const string DeleteCommand = "ApplicationCommands.Delete";
        public const string SelectAllCommand = "ApplicationCommands.SelectAll";
        public const string CopyCommand = "ApplicationCommands.Copy";
        public const string CutCommand = "ApplicationCommands.Cut";
        public const string DuplicateCommand = "DuplicateItems";
        public const string PasteCommand = "ApplicationCommands.Paste";

        public const string UndoCommand = "ApplicationCommands.Undo";
        public const string RedoCommand = "ApplicationCommands.Redo";

        public const string PasteInheritedItemCommand = "PasteInheritedItem";

        public const string MoveItemCommand = "MoveItem";
        public const string InsertCopyCommand = "InsertCopy";
        public const string InsertConnectedCopyCommand = "InsertConnectedCopy";
        /// <summary>
        /// The value keeps the spelling "Inherated" used in the constant name, so any string
        /// comparison must use exactly this form.
        /// </summary>
        public const string InsertInheratedCopyCommand = "InsertInheratedCopy";
        
        public const string InheritCommand = "Inherit";
        public const string AddItemCommand = "AddItem";
        /// <summary>
        /// This is a separate identifier from AddItemCommand and sits under the "ItemsManagement."
        /// prefix.
        /// </summary>
        public const string AddItemInternalCommand = "ItemsManagement.AddItemInternal";

        /// <summary>
        /// These are before/after pairs for move, copy and inherited copy, and each direction is
        /// its own identifier.
        /// </summary>
        public const string MoveBeforeItemCommand = "MoveBeforeItem";
        public const string MoveAfterItemCommand = "MoveAfterItem";
        public const string CopyBeforeItemCommand = "CopyBeforeItem";
        public const string CopyAfterItemCommand = "CopyAfterItem";
        public const string InsertInheratedCopyBeforeCommand = "InsertInheratedCopyBefore";
        public const string InsertInheratedCopyAfterCommand = "InsertInheratedCopyAfter";
        public const string ItemsManagementInsertFromListCommand = "ItemsManagement.InsertFromList";

        
        public const string RenameCommand = "RenameItem";
        public const string EditCommand = "EditItem";

        public const string OpenDocumentCommand = "OpenDocument";
        public const string OpenChildDocumentCommand = "OpenChildDocument";
        public const string OpenParentDocumentCommand = "OpenParentDocument";

        public const string OpenChildUsageTypeCommand = "OpenChildUsageType";

        public const string OpenTreeCommand = "OpenTree";

        public const string FindCommand = "Find";
        public const string ReplaceCommand = "Replace";
        public const string FindReverseCommand = "FindReverse";
        public const string FindAllCommand = "FindAll";
        public const string ShowLinksCommand = "ShowLinks";

        public const string OpenSuchTypeCommand = "OpenSuchType";
        public const string OpenSuchLabelCommand = "OpenSuchLabel";
        public const string OpenDataFlowReadCommand = "OpenDataFlowRead";
        public const string OpenDataFlowWriteCommand = "OpenDataFlowWrite";
        public const string OpenInheritorsCommand = "OpenInheritors";
        public const string OpenSuchNameCommand = "OpenSuchName";

        /// <summary>
        /// The value "LinksManagement.SetLink" is a different string from ItemsManagementSetLink's
        /// "ItemsManagement.SetLink", so the two constants cannot stand in for each other.
        /// </summary>
        public const string LinksManagementSetLink = "LinksManagement.SetLink";
        public const string LinksManagementRemoveLink = "LinksManagement.RemoveLink";
        public const string LinksManagementGotoLink = "LinksManagement.GotoLink";

        public const string ItemsManagementInsertCondition = "ItemsManagement.InsertCondition";
        public const string ItemsManagementSetLink = "ItemsManagement.SetLink";

        public const string RevertToOldStateCommand = "RevertToOldState";

        public const string MoveToLibrary = "Library.MoveToLibrary";
        public const string InheritorItemServiceRestoreDefaults = "InheritorItemService.RestoreDefaults";

        public const string OpenWizardCommand = "WizardService.OpenWizard";

        public const string ThemeRefactorCommonProperties = "Theme.RefactorCommonProperties";

    }
}
