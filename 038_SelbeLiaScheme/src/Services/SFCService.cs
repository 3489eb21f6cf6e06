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
        public IEnumerable<ItemInstance> Actions => GetChilds(ActionsInstance);

        /// <summary>
        /// Условия переходов программы (элементы узла Config.Conditions).
        /// </summary>
        public IEnumerable<ItemInstance> Conditions => GetChilds(ConditionsInstance);

        /// <summary>
        /// Узел действий программы (Config.Actions), куда добавляются новые действия.
        /// </summary>
        public ItemInstance ActionsInstance => ItemInstance.FindChildByRefName(Config.Actions);

        /// <summary>
        /// Узел условий переходов программы (Config.Conditions), куда добавляются новые условия.
        /// </summary>
        public ItemInstance ConditionsInstance => ItemInstance.FindChildByRefName(Config.Conditions);

        /// <summary>
        /// Пустой элемент, означающий "не выбрано"; ссылка на него не считается действием или условием.
        /// </summary>
        public ItemInstance NullInstance
        {
            get
            {
                if (_nullInstance == null)
                {
                    _nullInstance = new ItemInstance();
                    _nullInstance.LoadServices();
                }
                return _nullInstance;
            }
        }
        private ItemInstance _nullInstance;

        private IEnumerable<ItemInstance> GetChilds(ItemInstance node)
        {
            return node == null ? Enumerable.Empty<ItemInstance>() : node.UngroupedChilds;
        }
    }
}
