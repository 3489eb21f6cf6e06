/*
 * Sets up the base declaration adder for alarms by assigning its inherited name and init-value
 * services in the constructor. Full names come from FullNameService, and initial values come from
 * AlarmInitValueService.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Common;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.NameService;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.View.Common;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.DbStore.Services.Item.Library;

namespace SelbeLia.Controllers.Services.DeclarationServices
{
    public class AlarmDeclarationAdder : BasePouDeclarationAdder
    {
        public AlarmDeclarationAdder()
        {
            _typeNameService = new FullNameService();
            _initValueService = new AlarmInitValueService();
        }
    }
}
