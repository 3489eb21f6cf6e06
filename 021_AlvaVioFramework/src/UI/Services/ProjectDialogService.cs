/*
 * Implements the project dialogs — item deletion, project version conversion, moving projects and
 * showing an error report path — by opening windows through the IUIService held by SystemServices.
 * Results come back in two ways: the deletion dialog exposes them as a property read after the
 * window closes, while the conversion and move dialogs push them through a callback that assigns a
 * captured local. When the UI is disabled, conversion and move fall back to
 * ConvertationDialogResult and MoveProjectsDialogResult test defaults and the error report dialog
 * is skipped, but the deletion dialog still opens.
 */
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.UI.Services
{
    public class ProjectDialogService : IProjectDialogService
    {
        /// <summary>
        /// Диалоговое окно подтверждения удаления нескольких элементов
        /// </summary>
        /// <param name="treeViewElements">Коллекция выбранных элементов</param>
        /// <param name="selectedElements">Подтвержденные для удаления элементы</param>
        /// <returns>Признак необходимости удаления элементов</returns>
        public bool ShowItemDeleteDialog(IEnumerable<ITreeViewElement> treeViewElements, out IEnumerable<ITreeViewElement> selectedElements)
        {
            var dialog = new ItemDeleteDialog(treeViewElements);
            // The system-wide service holder is used rather than a project's, so this works before
            // any project is open.
            var uIService = ((ServiceHolder)SystemServices.Instance).GetService<IUIService>();

            // OpenWindow yields a nullable bool; only an explicit true counts as confirmation, and
            // false or null both leave selectedElements null and return false.
            if (uIService.OpenWindow(dialog) == true)
            {
                // SearchResults holds the subset the user kept checked, which may be smaller than
                // the input collection.
                selectedElements = dialog.SearchResults;
                return true;
            }

            selectedElements = null;
            return false;
        }

        /// <summary>
        /// Диалоговое окно предложения конвертации проекта при попытке его открытия
        /// </summary>
        /// <param name="isProjectOlder">TRUE - проект более старый, чем текущая версия платформы. FALSE - проект более новый, чем текущая версия платформы</param>
        /// <param name="projectOrRequiredVersion">версия проекта (или версия проекта, необходимая для открытия проекта). Для вывода пользователю</param>
        /// <param name="currentVersion">текущая версия платформы.Для вывода пользователю</param>
        /// <param name="projectName">Наименование проекта, для которого нужно минимальная или максимальная версия</param>
        /// <param name="projectTypeDisplayName">Отображаемое название типа проекта</param>
        public ConvertationDialogResult ShowConvertationDialog(bool isProjectOlder, string projectOrRequiredVersion, string currentVersion, string projectName, bool isProjectReadOnly,string projectTypeDisplayName)
        {
            // Kept nullable so a window that closes without invoking its callback can be detected
            // below.
            ConvertationDialogResult? result = null;
            var uiService = ((ServiceHolder)SystemServices.Instance).GetService<IUIService>();

            if (uiService.EnableUI)
            {
                // The lambda writes into the captured local, which is the only channel for the
                // dialog's choice; the return value of OpenWindow is ignored.
                var dialog = new ConvertationDialogWindow(
                    isProjectOlder, 
                    projectOrRequiredVersion, 
                    currentVersion,
                    (x)=> result = x,
                    projectName, 
                    isProjectReadOnly,
                    projectTypeDisplayName);

                uiService.OpenWindow(dialog);
            }
            else
            {
                // Without a UI, the test default is used so the conversion flow can run headless.
                result = ConvertationDialogResult.CreateForTests();
            }


            // Reached only when the UI was enabled and the window closed without reporting a
            // result.
            if (result == null)
            {
                throw new System.Exception("Ошибка диалога конвертации версии проекта на более высокую. Результат диалогового сервиса не был получен.");
            }

            return result.Value;
        }


        public MoveProjectsDialogResult ShowMoveProjectsDialog(string oldFolder, string newFolder)
        {
            // Preset to the test default, so both a disabled UI and a window closed without
            // calling back return this value instead of failing.
            MoveProjectsDialogResult result = MoveProjectsDialogResult.CreateForTests();
            var uiService = ((ServiceHolder)SystemServices.Instance).GetService<IUIService>();

            if (uiService.EnableUI)
            {
                // Unlike the conversion dialog, a missing callback here is not treated as an
                // error.
                var dialog = new MoveProjectsDialogWindow((x) => result = x, oldFolder, newFolder);
                uiService.OpenWindow(dialog);
            }

            return result;
        }

        public void ShowErrorReportPathDialog(string path)
        {
            var uiService = ((ServiceHolder)SystemServices.Instance).GetService<IUIService>();

            if (!uiService.EnableUI)
            {
                return;
            }

            var windowContent = new ErrorReportPathWindow();
            // The path is set both on the content model and directly on its text block so it is
            // stored and displayed.
            windowContent.WindowContent.Path = path;
            windowContent.WindowContent.PathTextBlock.Text = path;

            uiService.OpenWindow(windowContent);
        }
    }
}
