/*
 * Holds a table of timestamped rows for display in a data grid. TableData owns the channel names
 * and the millisecond flag, and every TimedData row keeps a reference back to it so it can read
 * both when the grid asks for values. Each row describes its own columns through a custom type
 * descriptor: a formatted Time column, then one read-only string column for each DataView entry,
 * filled by TimedDataPropertyDescriptor. Rows added with AddTimedData carry only Data, so they get
 * no channel columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Library.TypeDescriptors;
using AlvaVio.Library.Types;

namespace AlvaVio.Library.Table
{
    public class TableData
    {
        private readonly string[] _channelNames;
        private readonly List<TimedData> _data = new List<TimedData>();
        /// <summary>
        /// Read each time a row's Time is fetched, so changing it reformats every row on the next
        /// read.
        /// </summary>
        private bool _useMillisecond;

        public List<TimedData> Data
        {
            get
            {
                return _data;
            }
        }

        public string[] ChannelNames
        {
            get
            {
                return _channelNames;
            }
        }

        public bool UseMillisecond
        {
            get
            {
                return _useMillisecond;
            }

            set
            {
                _useMillisecond = value;
            }
        }
        public TableData(string[] channelNames)
        {
            _channelNames = channelNames;
        }

        /// <summary>
        /// The string array becomes the row's DataView; its entries line up by index with
        /// ChannelNames and are shown as columns.
        /// </summary>
        public void AddTimedDataView(DateTime time, string[] data)
        {
            _data.Add(new TimedData(time, data, this));
        }

        /// <summary>
        /// Stores raw objects only; DataView stays null, so GetProperties adds no channel columns
        /// for this row.
        /// </summary>
        public void AddTimedData(object[] data, DateTime time)
        {
            _data.Add(new TimedData(this, time, data));
        }
    }

    public class TimedData : CustomTypeDescriptorBase
    {
        private readonly DateTime _time;
        private readonly object[] _data;
        private readonly string[] _dataView;
        private readonly TableData _table;

        /// <summary>
        /// For a time of 14:05:09.042, the millisecond format ends in "14:05:09.042"; without it
        /// the text ends in "14:05:09".
        /// </summary>
        private string ConvertTime(DateTime time)
        {
            if (_table.UseMillisecond)
            {
                return time.ToString("dd.MM.yyyy HH:mm:ss.fff");
            }
            
           return time.ToString("dd.MM.yyyy HH:mm:ss");
        }

		[ShowInDataGrid]
        [DisplayName(@"Время")]
        [ColumnWidth(150)]
        public string Time
        {
            // ToLocalTime treats a Kind of Unspecified as UTC and shifts it, while a Local time is
            // returned unchanged.
            get { return ConvertTime(DateTime.ToLocalTime()); }
        }

        public string[] DataView
        {
            get
            {
                return _dataView;
            }
        }

        public object[] Data
        {
            get
            {
                return _data;
            }
        }

        public DateTime DateTime
        {
            get
            {
                return _time;
            }
        }

        public TimedData(DateTime time, string[] dataView, TableData table)
        {
            _time = time;
            _dataView = dataView;
            _table = table;
        }

        public TimedData(TableData table, DateTime time, object[] data)
        {
            _time = time;
            _data = data;
            _table = table;
        }

        /// <summary>
        /// The grid calls this to learn the row's columns: the class's own properties come first,
        /// then one column per DataView entry.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var psCollection = new PropertyDescriptorCollection(null);

            // Passing true skips the custom descriptor, so this lookup reflects the declared
            // properties and does not recurse into this override.
            PropertyDescriptorCollection psMy = TypeDescriptor.GetProperties(this, attributes, true);

            foreach (PropertyDescriptor psTmp in psMy)
            {
                psCollection.Add(psTmp);
            }
            
            // Entry i is named ChannelNames[i], so ChannelNames must hold at least as many names
            // as DataView has entries.
            for (int i = 0; DataView != null && i < DataView.Length; i++)
			{
                var tdpd = new TimedDataPropertyDescriptor(_table.ChannelNames[i], i);
			    psCollection.Add(tdpd);
			}
            return psCollection;
        }
    }

    /// <summary>
    /// Exposes one DataView entry of a row as a named, 100-wide, read-only string column.
    /// </summary>
    public class TimedDataPropertyDescriptor : BasePropertyDescriptor
    {
        private readonly int _index;

        public TimedDataPropertyDescriptor(string channelName, int index)
            : base(typeof(TimedData), channelName, typeof(string),
        new Attribute[] { new ShowInDataGridAttribute(), new DisplayNameAttribute(channelName), new ColumnWidthAttribute(100) })
        {
            _index = index;
        }

        /// <summary>
        /// The component must be a TimedData, and its DataView must hold an entry at this index.
        /// </summary>
        public override object GetValue(object component)
        {
            return ((TimedData)component).DataView[_index];
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reporting read-only keeps the grid from calling SetValue, which always throws.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
    }
}
