/*
 * Settings for the file event archive provider, with limits stored as properties of the bound tree
 * object and current usage read from its archive. When IncludeSubItems is set, the current and
 * total figures also visit child objects that are archives on the same provider ID, following the
 * host computer and all computers' objects. Durations take the longest value and sizes are summed.
 * Every property dereferences ObjectItem, so only instances bound by CreateObjectSettings can be
 * read.
 */
using System;
using System.ComponentModel;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Archive.Events.Settings
{
	[Serializable]
	public class FileProviderSettings : ProviderSettings
	{
		/// <summary>
		/// Shared provider ID of every file archive; EventEnumerator compares against it and then
		/// keys file sources by tree item ID.
		/// </summary>
		public const int COMFileDataProviderID = -1;

		public static FileProviderSettings New()
		{
			var items = new FileProviderSettings();
			// Template instance with no ObjectItem; CreateObjectSettings gives a copy bound to an
			// object.
			items.Init(COMFileDataProviderID, "Файловый архив");
			return items;
		}

		protected override ProviderSettings CreateNewObjectSettings(ITreeItemHlp objectItem)
		{
			// Returns a bare instance; CreateObjectSettings then copies ID and name and sets
			// ObjectItem.
			return new FileProviderSettings();
		}

		//Настройки ограничений
		[Category("Ограничения"), DisplayName("Объем на объект (Мб)")]
		public double MaxObjectSize
		{
			get
			{
				// Falls back to 30.0 MB when the property is not set.
				return ((ITreeObjectHlp) ObjectItem).Properties.GetProperty<double>(CatID.Archives, (int)PropID.Archives.AlarmSize, true, 30.0);
			}
			set
			{
				((ITreeObjectHlp) ObjectItem).Properties.SetProperty(CatID.Archives, (int)PropID.Archives.AlarmSize, value);
			}
		}

		///<summary>Максимальная длительность</summary>
		[Category("Ограничения"), DisplayName("Длительность")]
		public TimeSpan MaxDuration
		{
			get
			{
				// Stored as a day count, defaulting to 30 days; setting 36 hours stores 1.5.
				return TimeSpan.FromDays(((ITreeObjectHlp) ObjectItem).Properties.GetProperty<double>(CatID.Archives, (int)PropID.Archives.AlarmsTime, true, 30.0));
			}
			set
			{
				((ITreeObjectHlp) ObjectItem).Properties.SetProperty(CatID.Archives, (int)PropID.Archives.AlarmsTime, value.TotalDays);
			}
		}

		///<summary>Текущая длительность</summary>
		[Category("Текущее состояние"), DisplayName("Длительность")]
		public TimeSpan RealDuration
		{
			get
			{
				// RealTime is read as days, and with sub items the result is the maximum: own 5
				// days and a child at 12 days gives 12.
				var result = TimeSpan.FromDays(((IArchiveCommon) ObjectItem.Archive).RealTime);
				if (IncludeSubItems)
					ObjectItem.NavigateChilds(treeObject =>
					{
						var item = (ITreeItemHlp) treeObject;
						if (item.IsValidForType(EParentType.ptArchive) && ((ITreeObjectHlp) item).EventArchiveProviderId == ID)
						{
							var time = TimeSpan.FromDays(((IArchiveCommon) item.Archive).RealTime);
							if (time > result)
								result = time;
						}

						return true;
					}, TreeItemMask.Object, NavigateItemsFlags.FollowHostComputer | NavigateItemsFlags.FollowAllComputersObjects);
				return result;
			}
		}

		///<summary>Текущий объем (Мб)</summary>
		[Category("Текущее состояние"), DisplayName("Объем (Мб)")]
		public double RealTotalSize
		{
			get
			{
				double result = ((IArchiveCommon) ObjectItem.Archive).RealSize;
				if (IncludeSubItems)
					ObjectItem.NavigateChilds(treeObject =>
					{
						var item = (ITreeItemHlp) treeObject;
						// Only children that are archives on this same provider ID add their size.
						if (item.IsValidForType(EParentType.ptArchive) && ((ITreeObjectHlp) item).EventArchiveProviderId == ID)
							result += ((IArchiveCommon) item.Archive).RealSize;
						return true;
					}, TreeItemMask.Object, NavigateItemsFlags.FollowHostComputer | NavigateItemsFlags.FollowAllComputersObjects);
				return result;
			}
		}

		///<summary>Максимальный суммарный размер</summary>
		[Category("Ограничения"), DisplayName("Максимальный суммарный объем (Мб)")]
		public double MaxObjectTotalSize
		{
			get
			{
				// Starts from this object's limit, which defaults to 30; children without a limit
				// add 0, so own unset with children at 10 and unset gives 40.
				double result = MaxObjectSize;
				if (IncludeSubItems)
					ObjectItem.NavigateChilds(treeObject =>
					{
						var item = (ITreeItemHlp) treeObject;
						if (item.IsValidForType(EParentType.ptArchive) && ((ITreeObjectHlp) item).EventArchiveProviderId == ID)
							result += ((ITreeObjectHlp) item).Properties.GetProperty<double>(CatID.Archives, (int)PropID.Archives.AlarmSize, true, 0.0);
						return true;
					}, TreeItemMask.Object, NavigateItemsFlags.FollowHostComputer | NavigateItemsFlags.FollowAllComputersObjects);

				return result;
			}
		}
	}
}
