/*
 * Shows the links-recovery dialog for a project when the UI is available, and otherwise reports
 * success without asking. The service finds IUIService on its ProjectInstance every time it is
 * used, so EnableUI and RecoverLinks reflect whichever UI service the project currently holds. Its
 * configuration supplies the link types and usage parameter types that callers read through
 * RecoveryLinkTypes and UsageParamTypes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;
using AlvaVio.Framework.UI.Services.Persistance;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [DisplayName("Сервис диалога восстановления связей")]
    [Description("Открывает окно диалога восстановления связей, так же ")]
    [ServiceDefinition(typeof(LinksRecoveryDialogServiceConfig))]
    [ServiceRegisterType(typeof(ILinksRecoveryDialogService))]
    [ServiceRegisterType(typeof(LinksRecoveryDialogService))]
    public class LinksRecoveryDialogService : ProjectService, ILinksRecoveryDialogService
    {
        /// <summary>
        /// Looked up on each access; null when the service has no project or the project holds no
        /// IUIService.
        /// </summary>
        private IUIService _uiService => ProjectInstance?.GetService<IUIService>();
        public object TmpOwnerWindow { get; set; }

        private LinksRecoveryDialogServiceConfig Config => (LinksRecoveryDialogServiceConfig) ServiceConfig;

        /// <summary>
        /// A missing configuration array becomes an empty one, so callers can iterate without null
        /// checks.
        /// </summary>
        public AlvaVio.Framework.Core.DataModel.Types.LinkType[] RecoveryLinkTypes => Config.LinkTypes ?? new AlvaVio.Framework.Core.DataModel.Types.LinkType[0];

        public ItemType[] UsageParamTypes => Config.UsageParamTypes ?? new ItemType[0];

        public bool EnableUI => _uiService != null && _uiService.EnableUI;

        /// <summary>
        /// Returns true when there is no UI, so headless runs proceed as if the user accepted; with
        /// a UI it returns the window's nullable result.
        /// </summary>
        public bool? RecoverLinks(List<RecoveryLinkBase> recoveryLinks)
        {
            if (EnableUI)
            {
                var window = new LinksRecoveryWindow(recoveryLinks);
                return _uiService?.OpenWindow(window);
            }

            return true;
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistLinksRecoveryDialogServiceConfig))]
    public class LinksRecoveryDialogServiceConfig : AlvaVio.Framework.Core.Services.Base.ServiceBaseConfig
    {
        /// <summary>
        /// Both arrays may be left null in the stored configuration; the service properties above
        /// replace null with empty arrays.
        /// </summary>
        public AlvaVio.Framework.Core.DataModel.Types.LinkType[] LinkTypes;
        public AlvaVio.Framework.Core.DataModel.Types.ItemType[] UsageParamTypes;
    }
}
