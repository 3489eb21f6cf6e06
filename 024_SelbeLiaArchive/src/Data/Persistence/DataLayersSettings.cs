/*
 * Holds the project's list of aggregation layers and their settings. It starts with three layers
 * of one minute, one hour and one day. Each ArchiveParamType reads LayerCount and the layer names
 * to keep its own per-layer list aligned by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Library;

namespace SelbeLia.Archive.Data.Persistence
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class DataLayersSettings
    {
        private List<DataLayerSettings> _dataLayerSettings = new List<DataLayerSettings>();

        public DataLayersSettings()
        {
            _dataLayerSettings.Add(new DataLayerSettings("Минутный", TimeSpan.FromMinutes(1)));
            _dataLayerSettings.Add(new DataLayerSettings("Часовой", TimeSpan.FromHours(1)));
            _dataLayerSettings.Add(new DataLayerSettings("Суточный", TimeSpan.FromDays(1)));
        }
        
        [RefreshProperties(RefreshProperties.All)]
        [Category("Общие")]
        [DisplayName("Количество слоев")]
        public int LayerCount
        {
            get { return _dataLayerSettings.Count; }
            set
            {
                // Shrinking cuts layers from the end. A negative value makes RemoveRange throw
                // ArgumentOutOfRangeException.
                if (_dataLayerSettings.Count > value)
                {
                    _dataLayerSettings.RemoveRange(value, _dataLayerSettings.Count - value);
                }

                // Each new layer is named with the count before it is added, so going from 3 to 5
                // adds names ending in 3 and 4. Their period is zero.
                while (_dataLayerSettings.Count < value)
                    _dataLayerSettings.Add(new DataLayerSettings("Слой " + _dataLayerSettings.Count));
            }
        }

        [Category("Слои")]
        [ExpandableArray("Name")]
        public List<DataLayerSettings> TypeDataLayerSettings
        {
            get { return _dataLayerSettings; }
        }
    }

    [Serializable]
    [TypeConverter(typeof (PropDispNameTypeConverter))]
    public class DataLayerSettings
    {
        private TimeSpan _period;
        private string _name = "";
        /// <summary>
        /// Nullable so that an unset value reads as false in DisableCalc.
        /// </summary>
        private bool? _disableCalc;

        public DataLayerSettings()
        {
        }

        public DataLayerSettings(string name)
        {
            _name = name;
        }

        public DataLayerSettings(string name, TimeSpan period)
        {
            _name = name;
            _period = period;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Период")]
        public TimeSpan Period
        {
            get { return _period; }
            set { _period = value; }
        }
        
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Название")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        [DisplayName("Отключить формирование")]
        public bool DisableCalc
        {
            get { return _disableCalc ?? false; }
            set { _disableCalc = value; }
        }
      
        public override string ToString()
        {
            return Name;
        }
    }
    
        
    
}
