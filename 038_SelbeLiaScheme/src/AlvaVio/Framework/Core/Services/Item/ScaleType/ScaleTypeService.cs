/*
 * Gives an item a scale type, an archive template and scale settings, all stored as links and
 * child items in the project model. The scale-type link sits on a holder item that a configured
 * path picks out, or on the service's own item when there is no path. Unit, format, minimum and
 * maximum are first looked up under a local settings section chosen by another configured path,
 * then under the linked scale type. Each value is read through the value-type service of the
 * matching child item, and the static GetFormatUnit joins format and unit into one display string.
 */
namespace AlvaVio.Framework.Core.Services.Item.ScaleType
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.Services;
    using AlvaVio.Framework.Core.Services.Base;
    using SelbeLia.Scheme.Common;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;

    [DisplayName("Сервис шкал")]
    [ServiceDefinition(typeof(ScaleTypeServiceConfig))]
    public class ScaleTypeService : ItemService, IDisposable, INotifyPropertyChanged, IPropertiesObjectProvider
    {
        #region Кэширование стоквых элементов.
        /// <summary>
        /// Cache for ScalePropertyItem, filled on first read; a null result is not cached, so the
        /// lookup runs again on the next read.
        /// </summary>
        private ItemInstance _scalePropertyItem;

        /// <summary>
        /// Ноыд шкалы.
        /// </summary>
        private ItemInstance ScalePropertyItem
        {
            get
            {
                // With no configured path the holder is the service's own item; if the path finds
                // nothing, the field stays null and ScaleType falls back to ItemInstance.
                if (this._scalePropertyItem == null)
                    this._scalePropertyItem = Config.ScaleTypeItemPath == null ? ItemInstance : Config.ScaleTypeItemPath.FindOne(ItemInstance);
                return this._scalePropertyItem; 
            }
        }

        #endregion Кэширование стоквых элементов.

        /// <summary>
        /// Тип шкалы.
        /// </summary>
        public ItemInstance ScaleType
        {
            get
            {
                var prop_holder = this.ScalePropertyItem ?? this.ItemInstance;
                return prop_holder.FollowLink(SchemeLinks.HasScale).FirstOrDefault();
            }
            set
            {
                var prop_holder = this.ScalePropertyItem ?? this.ItemInstance;
                List<ItemInstance> l = prop_holder.FollowLink(SchemeLinks.HasScale);
                // Loops over a copy, so deleting links cannot change the list being enumerated.
                foreach (ItemInstance item in l.ToArray())
                {
                    prop_holder.ProjectInstance.DeleteLink(SchemeLinks.HasScale, prop_holder, item);
                }

                // Old links are removed even when no new one is added, so assigning null, or a
                // value CanChangeLink rejects, leaves the holder with no scale.
                if (value != null && this.ProjectInstance.CanChangeLink(prop_holder, value))
                {
                    this.ProjectInstance.ManagementService.AddLink(SchemeLinks.HasScale, prop_holder, value);
                }
            }
        }

        /// <summary>
        /// Тип шаблона архива.
        /// </summary>
        public ItemInstance ArchiveTemplateType
        {
            get
            {
                ItemInstance archiveTemplateType = this.ItemInstance.FollowLink(SchemeLinks.HasArchiveTemplate).FirstOrDefault();
                return archiveTemplateType;
            }
            set
            {
                // Unlike ScaleType, the archive template link always sits on the service's own
                // item, never on ScalePropertyItem.
                var prop_holder = this.ItemInstance;
                List<ItemInstance> l = prop_holder.FollowLink(SchemeLinks.HasArchiveTemplate);
                foreach (ItemInstance item in l.ToArray())
                {
                    prop_holder.ProjectInstance.DeleteLink(SchemeLinks.HasArchiveTemplate, prop_holder, item);
                }

                if (value != null && this.ProjectInstance.CanChangeLink(this.ItemInstance, value))
                {
                    this.ProjectInstance.ManagementService.AddLink(SchemeLinks.HasArchiveTemplate, this.ItemInstance, value);
                }
            }
        }

        #region Implementation of IPropertiesObjectProvider

        /// <summary>
        /// Gets object which defines properties to edit (for example, in properties grid).
        /// </summary>
        /// <value>Properties holder.</value>
        public object PropertiesObject
        {
            get
            {
                // Builds a new wrapper on each read, so callers get a fresh object every time.
                return new ScalePropertiesObject(this);
            }
        }
        #endregion
        public ScaleTypeServiceConfig Config
        {
            // Throws InvalidCastException if the attached configuration is not a
            // ScaleTypeServiceConfig.
            get { return (ScaleTypeServiceConfig)this.ServiceConfig; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(String name)
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var prop_changed = this.PropertyChanged;
            if (prop_changed != null)
                prop_changed(this, new PropertyChangedEventArgs(name));
        }

        public PropertyDescriptor FindProperty(string name)
        {
            return new ScalePropertyDescriptor(this);
        }

        /// <summary>
        /// Возвращает единицу измерения шкалы.
        /// </summary>
        /// <returns>Единица измерения шкалы.</returns>
        public string GetUnit()
        {
            // Returns null only when no child named "Unit" exists; a child with no value-type
            // service yields the default of string, which is also null.
            ItemInstance unitInstance = GetScalePropertyInstance("Unit");
            if (unitInstance == null)
                return null;

            string unit = this.GetScalePropertyValueByRefName<string>(unitInstance);
            return unit;
        }

        /// <summary>
        /// Возвращает формат отображения шкалы.
        /// </summary>
        /// <returns>Формат отображения шкалы.</returns>
        public string GetFormat()
        {
            ItemInstance formatInstance = GetScalePropertyInstance("Format");
            if (formatInstance == null)
                return null;

            string format = this.GetScalePropertyValueByRefName<string>(formatInstance);
            return format;
        }

        /// <summary>
        /// Возвращает формат и единицу измерений (формат шкалы). 
        /// </summary>
        /// <param name="source">ИД из которого нужно получить форматированную строку.</param>
        /// <returns>Форматированная строка. Если сервиса шкал нет, возвращает null.</returns>
        public static string GetFormatUnit(ItemInstance source)
        {
            // Returns null when the item has no scale service, so callers can tell "no service"
            // (null) from "no format or unit" ("").
            ScaleTypeService stype = source.GetService<ScaleTypeService>();
            if (stype != null)
            {
                string fmt = stype.GetFormat();
                string unit = stype.GetUnit();

                // For example, format "0.00" and unit "m" give "{0.00} m"; format only gives
                // "{0.00}"; unit only gives "m".
                if (!string.IsNullOrEmpty(fmt) && !string.IsNullOrEmpty(unit))
                    return "{" + fmt + "} " + unit;
                else if (!string.IsNullOrEmpty(fmt))
                    return "{" + fmt + "}";
                else if (!string.IsNullOrEmpty(unit))
                    return (unit ?? "");
                else
                    return "";
            }

            return null;
        }

        /// <summary>
        /// Мнимальное значение шкалы.
        /// </summary>
        public double? GetMinValue()
        {
            ItemInstance minInstance = GetScalePropertyInstance("Minimum");
            if (minInstance == null)
                return null;

            // A missing child gives null, but a child without a value-type service gives 0,
            // because the generic read falls back to default(double).
            double min = this.GetScalePropertyValueByRefName<double>(minInstance);
            return min;
        }

        /// <summary>
        /// Максимальное значение шкалы.
        /// </summary>
        public double? GetMaxValue()
        {
            ItemInstance maxInstance = GetScalePropertyInstance("Maximum");
            if (maxInstance == null)
                return null;

            // Same rule as GetMinValue: null only when no "Maximum" child is found, otherwise the
            // stored value or 0.
            double max = this.GetScalePropertyValueByRefName<double>(maxInstance);
            return max;
        }

        /// <summary>
        /// Получить свойство шкалы в специальном служебном разделе или в "типе шкалы".
        /// </summary>
        /// <param name="refName">Ссылочное имя атрибута.</param>
        /// <returns>Атрибут или Null если не найден.</returns>
        public ItemInstance GetScalePropertyInstance(string refName)
        {
            ItemInstance resultInstance = null;
            // The local settings section wins: if it has a child with this name, the scale type's
            // child of the same name is never consulted.
            ItemInstance settingsRoot = Config.ScaleSettingsLocalPath?.FindOne(this.ItemInstance);
            if (settingsRoot != null)
                resultInstance = settingsRoot.FindChildByRefName(refName);

            if (resultInstance == null)
                resultInstance = this.ScaleType?.FindChildByRefName(refName);
                
            return resultInstance;
        }

        /// <summary>
        /// Возвращает значение свойства.
        /// </summary>
        /// <typeparam name="T">Тип свойства.</typeparam>
        /// <param name="inst">Ид значиния.</param>
        /// <returns>Значение свойства.</returns>
        public T GetScalePropertyValueByRefName<T>(ItemInstance inst)
        {
            SelbeLia.Scheme.Services.ValueType.ValueTypeService vtype = inst?.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>();
            if (vtype != null)
                return (T)vtype.Value;

            // Returned for a null item or one without a value-type service, e.g. null for string,
            // 0 for double.
            return default(T);
        }

        /// <summary>
        /// Возвращает значение свойства по имени подтипа.
        /// </summary>
        /// <typeparam name="T">Тип свойства.</typeparam>
        /// <param name="subTypeName">Имя подтипа.</param>
        /// <returns>Значение свойства.</returns>
        public T GetScalePropertyValueBySubTypeName<T>(string subTypeName)
        {
            ItemInstance resultInstance = null;
            // Same lookup order as GetScalePropertyInstance, but children are matched by subtype
            // name instead of reference name.
            ItemInstance settingsRoot = Config.ScaleSettingsLocalPath?.FindOne(this.ItemInstance);
            if (settingsRoot != null)
                resultInstance = settingsRoot.FindChildBySubtypeName(subTypeName);

            if (resultInstance == null)
                resultInstance = this.ScaleType?.FindChildBySubtypeName(subTypeName);

            SelbeLia.Scheme.Services.ValueType.ValueTypeService vtype = resultInstance?.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>();
            if(vtype != null)
                return (T)vtype.Value;

            return default(T);
        }

        /// <summary>
        /// Удаляет все элементы для пути по порядку с начала.
        /// </summary>
        /// <param name="path">Путь.</param>
        public void DeleteItemsForPath(ItemXPath path)
        {
            // A null path, or one that finds nothing, leaves list null, so the loop does not run
            // and nothing is deleted.
            ItemInstance item = path?.FindOne(this.ItemInstance);

            List<ItemInstance> list = item?.Childs;
            // Each pass deletes the current first child and checks the count again, so children
            // are removed in order from the start.
            while (list?.Count > 0)
            {
                list[0].ManagementService.Delete(false);
            }
        }

        /// <summary>
        /// Освобождает ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; no links or items are released here.
            this.Disposed = true;
        }

    }
}
