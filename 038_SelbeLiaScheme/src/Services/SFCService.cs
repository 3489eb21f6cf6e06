using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Сервис программы SFC: действия и условия переходов, на которые ссылаются шаги по имени.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Сервис программы SFC")]
    [ServiceDefinition(typeof(SFCServiceConfig))]
    public class SFCService : ItemService
    {
        public SFCServiceConfig Config => (SFCServiceConfig)ServiceConfig;

        /// <summary>
        /// Действия программы (элементы узла Config.Actions).
        /// </summary>
        public IEnumerable<ItemInstance> Actions => GetChilds(Config.Actions);

        /// <summary>
        /// Условия переходов программы (элементы узла Config.Conditions).
        /// </summary>
        public IEnumerable<ItemInstance> Conditions => GetChilds(Config.Conditions);

        private IEnumerable<ItemInstance> GetChilds(string refName)
        {
            var node = ItemInstance.FindChildByRefName(refName);
            return node == null ? Enumerable.Empty<ItemInstance>() : node.UngroupedChilds;
        }
    }
}
