/*
 * Describes an archive read: a time interval, the archive item handles, a bounds flag and layer
 * settings, with a time filter and a text form. The single-item constructors wrap the handle in a
 * one-element array and chain to the main one, which hands the items to the base class.
 */
using AlvaVio.Library;
using AlvaVio.Library.Types;
using SelbeLia.Archive.Data.Requests;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using System;
using System.ComponentModel;

namespace SelbeLia.Archive.Data
{
  [TypeConverter(typeof(PropDispNameTypeConverter))]
  public class DataRequest : DataRequestBase
  {
    public readonly Interval Interval;
    public readonly bool Bounds;
    public int PrefferedLayer;
    private int _maxValues;
    private double _cutStep;
    private bool _scanOtherLayers = true;

    public DataRequest(Interval interval, bool bounds, IArchiveItemHandle[] archiveItems)
      : base(archiveItems)
    {
      this.Interval = interval;
      this.Bounds = bounds;
    }

    public DataRequest(DateTime startTime, DateTime endTime, bool bounds, IArchiveItemHandle archiveItem)
      : this(new Interval(startTime, endTime), bounds, new IArchiveItemHandle[1]
      {
        archiveItem
      })
    {
    }

    public DataRequest(Interval interval, bool bounds, IArchiveItemHandle archiveItem)
      : this(interval, bounds, new IArchiveItemHandle[1]
      {
        archiveItem
      })
    {
    }

    public bool ScanOtherLayers
    {
      get => this._scanOtherLayers;
      set => this._scanOtherLayers = value;
    }

    public int MaxValues
    {
      get => this._maxValues;
      set => this._maxValues = value;
    }

    /// <summary>
    /// Inclusive at both ends: with an interval of 10:00 to 11:00, values stamped exactly 10:00 or
    /// 11:00 pass; Bounds plays no part here.
    /// </summary>
    public bool Accept(PinValue value) => value.Time >= this.Interval.Start && value.Time <= this.Interval.End;

    /// <summary>
    /// Bounds true shows the interval in square brackets, false in parentheses.
    /// </summary>
    public override string ToString() => base.ToString() + string.Format(" {0} Items({1}) Layer={2}", (object)(this.Bounds ? "[" + (object)this.Interval + "]" : "(" + (object)this.Interval + ")"), (object)CollectionUtils.GetArrayString((System.Collections.IEnumerable)this.ArchiveItems, 0), (object)this.PrefferedLayer);
  }
}
