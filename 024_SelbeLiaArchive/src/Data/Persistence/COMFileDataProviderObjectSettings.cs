/*
 * Shows per-object archive limits and current usage for the COM file data provider in a property
 * grid. The limit values live in the tree object's property bag under the DATA_ARCHIVE_CB
 * category, so each getter and setter reads or writes that bag directly and holds no local state.
 * The current-state values come from the provider. When IncludeSubItems is set, the current-state
 * and total-limit getters also walk the child objects that qualify as archives and belong to the
 * same provider: durations take the maximum, sizes add up.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Archive.Data.Persistence
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
	public class COMFileDataProviderObjectSettings : DataProviderSettings
    {
        [Category("Ограничения")]
        [DisplayName("Длительность")]
        public override TimeSpan MaxDuration
        {
            // The bag stores the duration as a number of days and yields 30 when nothing is
            // stored. For example, a stored 7.5 reads back as 7 days 12 hours, and the setter
            // writes TimeSpan.TotalDays back.
            get { return TimeSpan.FromDays((ObjectItem as ITreeObjectHlp).Properties.GetProperty<double>(CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxDuration, true, 30)); }
            set { (ObjectItem as ITreeObjectHlp).Properties.SetProperty(CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxDuration, value.TotalDays); }
        }

        [Category("Ограничения")]
        [DisplayName("Объем на объект (Мб)")]
        public double MaxObjectSize
        {
            // The limit is stored as whole megabytes and defaults to 0 when unset. The setter's
            // int cast drops any fraction, so 10.7 is stored and read back as 10.
            get { return (ObjectItem as ITreeObjectHlp).Properties.GetProperty<Int32>(CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxSize, true, 0); }
            set { (ObjectItem as ITreeObjectHlp).Properties.SetProperty(CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxSize, (int)value); }
        }

        [Category("Текущее состояние")]
        [DisplayName("Длительность")]
        public virtual TimeSpan RealDuration
        {
            get
            {
                // The provider reports the object's own archive span in days, and that span is the
                // starting value before children are considered.
                TimeSpan res = TimeSpan.FromDays(Provider.GetRealTime(ObjectItem));

                //С учетом подчиненных объектов
                if (IncludeSubItems)
                {
                    ObjectItem
                        .NavigateChilds((treeObject) =>
                        {
                            var childItem = (treeObject as ITreeItemHlp);

                            // A child counts only if it is valid as an archive and the server maps
                            // it to this same provider; children served by other providers are
                            // ignored.
                            if (childItem.IsValidForType(EParentType.ptArchive)
                                && Provider.Server.GetObjectProviderID(childItem) == Provider.Id)
                            {
                                TimeSpan itemDuration = TimeSpan.FromDays(((IArchiveCommon)childItem.DataArchive).RealTime);

                                // Spans overlap in time, so the longest one is kept instead of a
                                // sum. For example, an own span of 3 days with children at 5 and 2
                                // days gives 5 days.
                                if (itemDuration > res)
                                    res = itemDuration;
                            }
                            return true;
                        }, TreeItemMask.Object, 0);
                }
                return res;
            }
        }

        [Category("Текущее состояние")]
        [DisplayName("Объем (Мб)")]
        public virtual double RealTotalSize
        {
            get
            {
                double res = Provider.GetRealSize(ObjectItem);

                //С учетом подчиненных объектов
                if (IncludeSubItems)
                {
                    ObjectItem
                        .NavigateChilds((treeObject) =>
                        {
                            var childItem = (treeObject as ITreeItemHlp);

                            if (childItem.IsValidForType(EParentType.ptArchive)
                                && Provider.Server.GetObjectProviderID(childItem) == Provider.Id)
                            {
                                // Sizes are additive. For example, 100 MB of its own plus children
                                // at 20 and 30 MB gives 150 MB.
                                res += ((IArchiveCommon)childItem.DataArchive).RealSize;
                            }
                            return true;
                        }, TreeItemMask.Object, 0);
                }
                return res;
            }
        }

        [Category("Ограничения")]
        [DisplayName("Максимальный суммарный объем (Мб)")]
        public double MaxObjectTotalSize
        {
            get
            {
                // The own limit is the starting value. Qualifying children add their own stored
                // MaxSize, so an own limit of 50 with children at 0 (unset) and 25 gives 75.
                double res = MaxObjectSize;

                // С учетом подчиненных объектов
                if (IncludeSubItems)
                {
                    ObjectItem
                        .NavigateChilds((treeObject) =>
                        {
                            var childItem = (treeObject as ITreeItemHlp);

                            if (childItem.IsValidForType(EParentType.ptArchive)
                                && Provider.Server.GetObjectProviderID(childItem) == Provider.Id)
                            {
                                res += (childItem as ITreeObjectHlp).Properties.GetProperty<Int32>(CatID.DATA_ARCHIVE_CB, (int)DataArchiveCBProperties.MaxSize, true, 0);
                            }
                            return true;
                        }, TreeItemMask.Object, 0);

                }

                return res;
            }
        }

        protected override DataProviderSettings CreateNewObjectSettings(ITreeItemHlp objectItem)
        {
            return new COMFileDataProviderObjectSettings();
        }
    }
}
