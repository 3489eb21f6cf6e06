/*
 * Adds a minimum free disk space option to the file archive settings. It is shown in the property
 * grid and stored in the bound object's property set under the archive-file category, not in a
 * field.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Persistence
{
    /// <summary>
    /// Настройки файлового архива.
    /// </summary>    
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Serializable]
    public class COMFileDataProviderSettings : COMFileDataProviderObjectSettings
    {
        /// <summary>
        /// Минимальный объем свободного места на диске.
        /// </summary>
        [DisplayName("Свободное пространство на диске (Мб)")]
        [Category("Ограничения")]
        public double MinDiskFreeSpace
        {
            get { return ObjectItem.Properties.GetProperty((CatID)SelbeLia.Archive.Data.CatID.ArchiveFile, FilePropDescription.MinimumFreeSpace, true, 0); }
            // The setter casts to int, so 2.7 is stored as 2.
            set { ObjectItem.Properties.SetProperty((CatID)SelbeLia.Archive.Data.CatID.ArchiveFile, FilePropDescription.MinimumFreeSpace, (int)value); }
        }
    }
}
