/*
 * View model for a statistics screen that lists the cycle statistics held by RTManager.
 * Initialization copies that collection once into CommonStatistics. Selecting a ComCycleStatistic
 * whose cycle has at least one block fills DetailedStatistics from it, and any other selection
 * clears them. ResetCommand resets all gathered statistics. SaveToFileCommand asks for a file name
 * and writes a fresh snapshot of every statistic as XML, adding per-block detail either to all
 * entries or only to the selected one, depending on IsAllData.
 */
namespace SelbeLia.Cycles
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Input;
	using System.Xml.Serialization;

	using AlvaVio.Library;
	using AlvaVio.Library.MVVM.Commands;

	using SelbeLia;
	using SelbeLia.Hlp;
	using SelbeLia.RT;
	using SelbeLia.ViewModels;
	using SelbeLiaLib;

	using ICycle = SelbeLiaLib.ICycle;

	#endregion

	public class CyclesStatisticsViewModel : DataViewModel
	{
		#region Private Members

		/// <summary>
		/// When true, saving adds per-block detail to every entry. When false, detail goes only to
		/// entries whose Description equals the current selection's.
		/// </summary>
		private bool _isAllData;

		private ObservableCollection<ICycleStatistic> _commonStatistics;
		private ICycleStatistic _selectedCommonStatistic;
		private ObservableCollection<DetailedStatistic> _detailedStatistics;

		#endregion

		#region Constructors

		public CyclesStatisticsViewModel()
		{
			this.ResetCommand = new RelayCommand(this.ResetCommand_Executed, this.ResetCommand_CanExecute);
			this.SaveToFileCommand = new RelayCommand(this.SaveToFileCommand_Executed, this.SaveToFileCommand_CanExecute);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Сохранять всю статистику
		/// </summary>
		public bool IsAllData
		{
			get { return this._isAllData; }
			set
			{
				if (this._isAllData == value)
				{
					return;
				}

				this._isAllData = value;
				this.NotifyPropertyChanged("IsAllData");
			}
		}

		public ObservableCollection<ICycleStatistic> CommonStatistics
		{
			get { return this._commonStatistics; }
			set
			{
				if (this._commonStatistics == value)
				{
					return;
				}

				this._commonStatistics = value;
				this.NotifyPropertyChanged("CommonStatistics");
			}
		}

		public ICycleStatistic SelectedCommonStatistic
		{
			get { return this._selectedCommonStatistic; }
			set
			{
				if (this._selectedCommonStatistic == value)
				{
					return;
				}

				this._selectedCommonStatistic = value;
				this.NotifyPropertyChanged("SelectedCommonStatistic");

				if (this._selectedCommonStatistic == null)
				{
					this.DetailedStatistics = null;
					return;
				}

				// Only ComCycleStatistic exposes per-block data. Other kinds, such as
				// GeneralThreadStatistic, and cycles reporting no blocks leave the detail view
				// empty.
				var comStatistics = this._selectedCommonStatistic as ComCycleStatistic;
				if (comStatistics == null || comStatistics.Cycle.Cycle.Count < 1)
				{
					this.DetailedStatistics = null;
					return;
				}

				this.DetailedStatistics = new ObservableCollection<DetailedStatistic>(comStatistics.GetDetailedStatistics());
			}
		}

		public ObservableCollection<DetailedStatistic> DetailedStatistics
		{
			get { return this._detailedStatistics; }
			set
			{
				if (this._detailedStatistics == value)
				{
					return;
				}

				this._detailedStatistics = value;
				this.NotifyPropertyChanged("DetailedStatistics");
			}
		}

		#endregion

		#region Overrides

		protected override void InitializeInternal()
		{
			// A copy of the source at this moment, so statistics added to the source later are not
			// shown in this collection.
			this.CommonStatistics = new ObservableCollection<ICycleStatistic>(RTManager.Instance.RTCycles.Statistic.Data);
		}

		protected override void DisposeInternal()
		{
			// Fields are cleared directly, so no change notifications are raised during disposal.
			this._commonStatistics = null;
			this._selectedCommonStatistic = null;
		}

		#endregion

		#region Helpers

		private void SaveStatistics(string fileName)
		{
			// Saving reads the live source rather than CommonStatistics, so entries added after
			// initialization are included.
			ICycleStatistic[] stats = RTManager.Instance.RTCycles.Statistic.Data.ToArray();
			var statistics = new List<Statistic>(stats.Length);
			for (int i = 0; i < stats.Length; i++)
			{
				var cycleStatistic = stats[i];
				statistics.Add(new Statistic
				{
					Description = cycleStatistic.Description,
					Period = cycleStatistic.Period,
					Average = cycleStatistic.Average,
					Min = cycleStatistic.Min,
					Max = cycleStatistic.Max,
					WorkTime = cycleStatistic.WorkTime,
					CurrentOperation = cycleStatistic.CurrentOperation,
					BusyTime = cycleStatistic.BusyTime,
					Count = cycleStatistic.Count
				});

				// Exactly one Statistic is added per pass, so statistics[i] is the entry just
				// built from stats[i].
				if (this._isAllData)
				{
					// The as-cast yields null for statistics that are not COM-based, and
					// FillDetailedStatistics returns early on null.
					FillDetailedStatistics(cycleStatistic as ComCycleStatistic, statistics[i]);
				}
				else if (this._selectedCommonStatistic != null && this._selectedCommonStatistic.Description == statistics[i].Description)
				{
					FillDetailedStatistics(cycleStatistic as ComCycleStatistic, statistics[i]);
				}
			}

			// FileMode.Create replaces an existing file; the dialog has already asked before
			// overwriting.
			using (var writer = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
			{
				var serializer = new XmlSerializer(typeof(List<Statistic>));
				serializer.Serialize(writer, statistics);
			}
		}

		public static void FillDetailedStatistics(ComCycleStatistic comStatistic, Statistic statistic)
		{
			// Leaves statistic.DetailedStatistics unset when there is no COM statistic or the
			// cycle reports no blocks.
			if (comStatistic == null)
			{
				return;
			}

			ICycle cycle = comStatistic.Cycle.Cycle;
			int fbCount = cycle.Count;
			if (fbCount <= 0)
			{
				return;
			}

			statistic.DetailedStatistics = new List<DetailedStatistic>();

			for (var i = 0; i < fbCount; i++)
			{
				uint average, min, max;
				cycle.GetFBScanInfo(i, out average, out min, out max);
				// An UInt32.MaxValue coming from GetFBScanInfo is written as 0, checked separately
				// for average, min and max.
				if (average == UInt32.MaxValue)
				{
					average = 0;
				}

				if (min == UInt32.MaxValue)
				{
					min = 0;
				}

				if (max == UInt32.MaxValue)
				{
					max = 0;
				}

				statistic.DetailedStatistics.Add(new DetailedStatistic
				{
					Description = cycle.GetFBLongName(i),
					Average = average,
					Count = (uint)cycle.GetFBStatisticValue(i, ECycleStatIndex.csiTotalCount),
					Last = (uint)cycle.GetFBStatisticValue(i, ECycleStatIndex.csiLastScanTime),
					Min = min,
					Max = max,
				});
			}
		}

		#endregion

		#region Команды

		public ICommand ResetCommand { get; set; }

		public ICommand SaveToFileCommand { get; set; }

		private void ResetCommand_Executed()
		{
			// Resets the statistics of every cycle, not only the selected one.
			RTManager.Instance.RTCycles.Statistic.Reset();
		}

		private bool ResetCommand_CanExecute()
		{
			return true;
		}

		private void SaveToFileCommand_Executed()
		{
			try
			{
				var saveFileDialog = new Microsoft.Win32.SaveFileDialog
				{
					Title = @"Выберите путь для сохранения статистики",
					InitialDirectory = SelbeLiaHlp.Instance.CurrentProject.Path,
					FileName = $"Статистика { DateTime.Now.ToString("dd-MM-yyyy HH_mm_ss") }",
					Filter = $"XML documents (.xml)|*.xml",
					CheckPathExists = true,
					ValidateNames = true,
					OverwritePrompt = true
				};

				if (saveFileDialog.ShowDialog() == true)
				{
					this.SaveStatistics(saveFileDialog.FileName);
				}
			}
			catch (Exception ex)
			{
				// Any failure in the dialog, the serializer or the file write is only traced, so
				// the command never throws into the UI.
				TimedTrace.WriteException(ex);
			}
		}

		private bool SaveToFileCommand_CanExecute()
		{
			return true;
		}

		#endregion
	}
}
