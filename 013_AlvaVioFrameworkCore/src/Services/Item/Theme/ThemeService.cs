/*
 * Looks up theme parameter values for the attached item. Common parameters are the children of its
 * "Parameters" child, and role-specific parameters are the children of each child item's own
 * "Parameters" child. Both sets are read into dictionaries on the first lookup and dropped
 * whenever a child property or link changes, so the next lookup rebuilds them. Changes to the
 * configured value property are also passed on to the project cache service. Dispose must be
 * called to remove the event handlers that OnInstanceAttached adds.
 */
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.ProjectTheme;
using AlvaVio.Framework.Core.Services.Store;
using System;

namespace AlvaVio.Framework.Core.Services.Item.Theme
{
    /// <summary>
    /// Сервис тем элементов.
    /// </summary>
    [DisplayName("Сервис тем")]
    [ServiceDefinition(typeof(ThemeServiceConfig))]
    public class ThemeService : ItemService, IDisposable
    {
        /// <summary>
        /// Параметр темы
        /// </summary>
        public const string ParametersRefName = "Parameters";

        /// <summary>
        /// Maps a common parameter's RefName to the parameter item and its value.
        /// </summary>
        private Dictionary<string, Tuple<ItemInstance, object>> _paramValues = new Dictionary<string, Tuple<ItemInstance, object>>(); // Значения общих параметров
        /// <summary>
        /// Keyed by (role, parameter RefName), for example ("Button", "Color").
        /// </summary>
        private Dictionary<Tuple<string, string>, Tuple<ItemInstance, object>> _controlParamValues = new Dictionary<Tuple<string, string>, Tuple<ItemInstance, object>>(); // Значения параметров личных
        /// <summary>
        /// When false, both dictionaries are treated as stale, and the next Find call rebuilds
        /// them.
        /// </summary>
        private bool _cacheCreated;

        protected override void OnInstanceAttached()
        {
            ItemInstance.ChildItemPropertyChanged += ThemeChildItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged += ItemInstanceOnChildItemLinkChanged;
        }

        private void ItemInstanceOnChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs notifyItemLinkChangedEventEventArgs)
        {
            ResetCache();
        }

        public new ThemeServiceConfig Config => (ThemeServiceConfig)ServiceConfig;

        private void ThemeChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Events can still arrive after disposal, so they are ignored at that point.
            if (Disposed) return;

            ResetCache();
            // Only edits to the configured value property are forwarded, tagged with the RefName
            // of the edited item. Edits to other properties still clear the cache.
            if (e.PropertyType != null && e.PropertyType == Config.ValueProperty)
                ProjectInstance.ProjectCacheService.NotifyTaggedPropsChanged(e.Item.RefName, e);
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Returns true for this command whatever its parameter is, and leaves every other
            // command to the base class.
            if ((command == "Theme.RefactorCommonProperties"))
                return true;
            return base.CanExecuteCommand(command, commandParameter);
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            return base.ExecuteCommand(command, commandParameter);
        }

        
        /// <summary>
        /// Найти значение параметра темы для элемента: поиск
        /// личного параметра <paramref name="paramName"/> компонента темы с ролью <paramref name="role"/>
        /// </summary>
        /// <param name="role">Имя компонента темы для поиска роли</param>
        /// <param name="paramName">Имя поля параметра, для которого нужно найти значение</param>
        /// <param name="sourceItem">Объект-источник в случае успешного поиска, в противном случае null</param>
        /// <returns>Найденное значение поля или null, если поиск не дал результата</returns>
        public object FindValueByElement(string role, string paramName, ref ItemInstance sourceItem)
        {
            if (!_cacheCreated)
                CreateCache();

            // Parameters whose value was null when the cache was built have no entry, so they
            // return null. On a miss, sourceItem keeps whatever the caller passed in.
            if (_controlParamValues.TryGetValue(new Tuple<string, string>(role, paramName), out Tuple<ItemInstance, object> valueTuple))
            {
                sourceItem = valueTuple.Item1;
                return valueTuple.Item2;
            }

            return null;
        }

        public void Dispose()
        {
            // Only the handlers are removed. The cached dictionaries stay filled.
            ItemInstance.ChildItemPropertyChanged -= ThemeChildItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged -= ItemInstanceOnChildItemLinkChanged;
        }

        /// <summary>
        /// Найти значение общего параметра темы.
        /// </summary>
        /// <param name="paramName">Имя поля параметра, для которого нужно найти значение</param>
        /// <param name="sourceItem">Объект-источник в случае успешного поиска, в противном случае null</param>
        /// <returns>Найденное значение поля или null, если поиск не дал результата</returns>
        public object FindCommonValue(string paramName, ref ItemInstance sourceItem)
        {
            if (!_cacheCreated)
                CreateCache();

            // This reads from a dictionary separate from the role lookup, so a role parameter with
            // the same name is never returned here.
            if (_paramValues.TryGetValue(paramName, out Tuple<ItemInstance, object> valueTuple))
            {
                sourceItem = valueTuple.Item1;
                return valueTuple.Item2;
            }

            return null;
        }

        private void CreateCache()
        {
            // Loads the item and all of its children synchronously before they are read, so the
            // lookups below see the whole child tree.
            ProjectInstance.SyncWaitRequestItems(new[] { ItemInstance }, ItemReaderRequestFollowLinks.AllChilds);
            var commonParams = ItemInstance.FindChildByRefName(ParametersRefName);
            if (commonParams != null)
            {
                foreach (var param in commonParams.UngroupedChilds)
                {
                    var val = param.FindPropertyValue(Config.ValueProperty);
                    // If two parameters share a RefName, the one enumerated later replaces the
                    // earlier one.
                    if (val != null)
                        _paramValues[param.RefName] = Tuple.Create(param, val);
                }
            }

            foreach (var controlTheme in ItemInstance.UngroupedChilds)
            {
                var controlParams = controlTheme.FindChildByRefName(ParametersRefName);
                if (controlParams != null)
                {
                    var role = ProjectThemeService.GetSubTypeValue(controlTheme);
                    // A child whose role is null or empty is skipped, so its parameters are never
                    // found by role.
                    if (!string.IsNullOrEmpty(role))
                        foreach (var param in controlParams.UngroupedChilds)
                        {
                            var val = param.FindPropertyValue(Config.ValueProperty);
                            if (val != null)
                                _controlParamValues[Tuple.Create(role, param.RefName)] = new Tuple<ItemInstance, object>(param, val);
                        }
                }
            }
            // The flag is set only after both passes finish. If the build throws, the next lookup
            // builds the cache again.
            _cacheCreated = true;
        }

        private void ResetCache()
        {
            // The dictionaries are cleared only when they were built, and the flag ends up false
            // either way.
            if (_cacheCreated)
            {
                _paramValues.Clear();
                _controlParamValues.Clear();
            }
            _cacheCreated = false;
        }
    }
}
