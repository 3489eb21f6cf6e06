/*
 * Contract for project dialogs: picking which tree elements to delete, deciding on converting a
 * project between versions, moving projects to a new folder, and showing an error report path.
 */
namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
    using global::System.Collections.Generic;
    using AlvaVio.Library;

    public interface IProjectDialogService
    {
        /// <summary>
        /// The chosen elements come back through out.
        /// </summary>
        bool ShowItemDeleteDialog(IEnumerable<ITreeViewElement> treeViewElements, out IEnumerable<ITreeViewElement> selectedElements);
        ConvertationDialogResult ShowConvertationDialog(bool isProjectOlder, string projectOrRequiredVersion, string currentVersion, string projectName, bool isProjectReadOnly, string projectTypeDisplayName);
        MoveProjectsDialogResult ShowMoveProjectsDialog(string oldFolder, string newFolder);
        void ShowErrorReportPathDialog(string path);
    }
}
