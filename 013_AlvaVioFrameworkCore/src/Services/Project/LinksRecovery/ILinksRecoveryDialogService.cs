/*
 * Contract for a dialog that recovers links, given the link types and parameter types involved.
 * RecoverLinks returns a nullable bool.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public interface ILinksRecoveryDialogService
    {
        LinkType[] RecoveryLinkTypes { get; }
        ItemType[] UsageParamTypes { get; }

        bool? RecoverLinks(List<RecoveryLinkBase> recoveryLinks);
        bool EnableUI { get; }
    }
}
