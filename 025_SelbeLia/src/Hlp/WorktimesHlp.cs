/*
 * Keeps the named work shifts of a computer or of the system in memory, keyed by name, and loads
 * and saves them through PersistWorktimes and the owning SystemOrComputerHlp. The constructor
 * loads the persisted set at once. Edits made through Add, Remove or the WorktimeHlp setters stay
 * in memory until Initialize, LoadAndSave, SaveChanges or SaveRTChanges write the set back. Each
 * WorktimeHlp holds a back reference to its collection, so a rename can re-key the dictionary and
 * IsActive can read the start-delay setting. COM callers see the set through IWorktimesCOM, which
 * enumerates names instead of shifts.
 */
using AlvaVio.Library;
using SelbeLia.Config;
using SelbeLia.Services;
using SelbeLiaLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelbeLia.Hlp
{
    public class WorktimesHlp : IWorktimesCOM, IEnumerable<WorktimesHlp.WorktimeHlp>
    {
        public ISettingsService SettingsService { get; }
        /// <summary>
        /// Names are unique keys, so adding a shift under an existing name replaces the old entry.
        /// </summary>
        readonly Dictionary<string, WorktimeHlp> _worktimesByName = new Dictionary<string, WorktimeHlp>();

        public SystemOrComputerHlp SystemOrComputer { get; }

        public static DateTime DateTimeMin => new DateTime(2000, 1, 1);
        public static DateTime DefaultBeginTime => new DateTime(2000, 1, 1, 8, 0, 0);
        public static DateTime DefaultEndTime => new DateTime(2000, 1, 1, 16, 0, 0);
        
        public bool ParentIsSystem => SystemOrComputer is SystemRootHlp;
        public List<WorktimeHlp> WorktimesList => _worktimesByName.Values.ToList();
        /// <summary>
        /// Returns the first active shift in dictionary order, or null when none is active; when
        /// shifts overlap, ActiveWorktimes lists all of them.
        /// </summary>
        public WorktimeHlp ActiveWorktime => _worktimesByName.Values.FirstOrDefault(x => x.IsActive);
        public WorktimeHlp[] ActiveWorktimes => _worktimesByName.Values.Where(x => x.IsActive).ToArray();
        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; TryGetWorktime is the non-throwing
        /// form.
        /// </summary>
        public WorktimeHlp this[string name] => _worktimesByName[name];
        public bool TryGetWorktime(string name, out WorktimeHlp worktime) => _worktimesByName.TryGetValue(name, out worktime);
        public const int MinCompWorktimeID = 1000000;


        public WorktimesHlp(SystemOrComputerHlp systemOrComputer, PersistWorktimes persistWorktimes)
        {
            this.SystemOrComputer = systemOrComputer;
            this.SettingsService = systemOrComputer.Project.GetService<ISettingsService>();
            Load(persistWorktimes);
        }
        public void Initialize()
        {
            // Three eight-hour shifts cover the day: 08-16, 16-00 and 00-08. Shift 2 ends before
            // it begins, which IsActive treats as ending at midnight of the next day. The set is
            // saved at once.
            Add(1, "Смена 1", new DateTime(2000, 1, 1, 8, 0, 0), new DateTime(2000, 1, 1, 16, 0, 0), DaysOfWeek.All);
            Add(2, "Смена 2", new DateTime(2000, 1, 1, 16, 0, 0), new DateTime(2000, 1, 1, 0, 0, 0), DaysOfWeek.All);
            Add(3, "Смена 3", new DateTime(2000, 1, 1, 0, 0, 0), new DateTime(2000, 1, 1, 8, 0, 0), DaysOfWeek.All);
            Save();
        }

        public void Add(WorktimeHlp worktime)
        {
            _worktimesByName[worktime.Name] = worktime;
        }

        public void Add(PersistWorktimes.PersistWorktime worktime)
        {
            _worktimesByName[worktime.Name] = new WorktimeHlp(this, worktime.ID, worktime.Name, worktime.BeginTime, worktime.EndTime, worktime.DaysOfWeek, worktime.Inherated);
        }

        public void Add(int id, string name, DateTime beginTime, DateTime endTime, DaysOfWeek daysOfWeek)
        {
            _worktimesByName[name] = new WorktimeHlp(this, id, name, beginTime, endTime, daysOfWeek);
        }

        public bool Remove(string name)
        {
            return _worktimesByName.Remove(name);
        }

        public void RemoveAll()
        {
            _worktimesByName.Clear();
        }

        public void RestoreDefaults()
        {
            // Resets the persisted store to its defaults and reloads from it; this call does not
            // save the result back.
            var persistWorktimes = PersistWorktimes.FromItem(SystemOrComputer);
            persistWorktimes.RestoreDefaults();
            Load(persistWorktimes);

        }

        public void LoadAndSave(PersistWorktimes worktimes)
        {
            Load(worktimes);
            Save();
        }

        public void SaveRTChanges()
        {
            // The timestamp is taken before saving, then the current set is stored through the
            // settings service under this item's ID with that time.
            var saveTime = SettingsService.DateTimeUtcNow;
            Save();
            SettingsService.SaveSettings(SystemOrComputer.ID, SettingsType.Worktimes, saveTime, new PersistWorktimes(this));
        }
        public void SaveChanges(string action)
        {
            Save();
            SystemOrComputer.ApplyChange(action);
        }

        public void Load(PersistWorktimes worktimes)
        {
            // A null list after loading leaves the current shifts untouched; otherwise all of them
            // are replaced, not merged.
            worktimes.Load();
            if (worktimes.WorktimesList == null) return;
            RemoveAll();
            foreach (var worktime in worktimes.WorktimesList)
                Add(worktime);
        }
        void Save()
        {
            // Writing is delegated to the owning item, which receives this whole collection.
            SystemOrComputer.SaveWorktimes(this);
        }

        #region IWorktimesCOM

        IEnumerator IWorktimesCOM.GetEnumerator()
        {
            // COM enumeration yields shift names, while the generic enumerator yields WorktimeHlp
            // objects.
            return _worktimesByName.Keys.GetEnumerator();
        }
        void IWorktimesCOM.GetWorktime(string bstrName, out int plID, out DateTime pdtBegin, out DateTime pdtEnd)
        {
            WorktimeHlp worktime = this[bstrName];
            plID = worktime.ID;
            pdtBegin = worktime.BeginTime;
            pdtEnd = worktime.EndTime;
        }
        string IWorktimesCOM.GetWorktimeByID(int nID)
        {
            // Linear search: with duplicate IDs the first shift in dictionary order wins, and an
            // unknown ID gives null.
            return this.FirstOrDefault(x => x.ID == nID)?.Name ?? null;
        }

        #endregion IWorktimesCOM

        #region IEnumerable

        public IEnumerator<WorktimeHlp> GetEnumerator()
        {
            return _worktimesByName.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable

        public class WorktimeHlp
        {
            string _name;
            DateTime _beginTime;
            DateTime _endTime;
            DaysOfWeek _daysOfWeek;

            /// <summary>
            /// inherated defaults to false, so shifts created in code count as locally defined; of
            /// the Add overloads, only the PersistWorktime one passes a stored value.
            /// </summary>
            public WorktimeHlp(WorktimesHlp worktimes, int id, string name, DateTime beginTime, DateTime endTime, DaysOfWeek daysOfWeek, bool inherated = false)
            {
                Worktimes = worktimes;
                ID = id;
                _name = name;
                _beginTime = beginTime;
                _endTime = endTime;
                _daysOfWeek = daysOfWeek;
                Inherated = inherated;
            }

            public WorktimesHlp Worktimes { get; }
            public int ID { get; }
            public string BeginTimeStr => _beginTime.ToString("HH:mm");
            public string EndTimeStr => _endTime.ToString("HH:mm");
            public string Name
            {
                get { return _name; }
                set
                {
                    // A rename re-keys the owning dictionary only when that dictionary maps the
                    // old name to this very instance; an existing shift under the new name is
                    // overwritten.
                    if (_name == value) return;
                    WorktimeHlp current;
                    if (Worktimes._worktimesByName.TryGetValue(_name, out current) && current == this)
                    {
                        Worktimes._worktimesByName.Remove(_name);
                        Worktimes._worktimesByName[value] = this;
                    }
                    _name = value;
                    // Each setter that actually changes a value clears Inherated, while assigning
                    // the same value leaves it as it was.
                    Inherated = false;
                }
            }
            public DateTime BeginTime
            {
                get { return _beginTime; }
                set
                {
                    if (_beginTime == value) return;
                    _beginTime = value;
                    Inherated = false;
                }
            }
            public DateTime EndTime
            {
                get { return _endTime; }
                set
                {
                    if (_endTime == value) return;
                    _endTime = value;
                    Inherated = false;
                }
            }
            public DaysOfWeek DaysOfWeek
            {
                get { return _daysOfWeek; }
                set
                {
                    if (_daysOfWeek == value) return;
                    _daysOfWeek = value;
                    Inherated = false;
                }
            }
            public bool Inherated { get; set; }
            /// <summary>
            /// When the stored value's Kind is Unspecified, ToUniversalTime treats it as local
            /// time.
            /// </summary>
            public DateTime BeginUtcTime => _beginTime.ToUniversalTime();
            public DateTime EndUtcTime => _endTime.ToUniversalTime();
            public DateTime RealBeginUtcTime => RealBeginTime.ToUniversalTime();
            public DateTime RealEndUtcTime => RealEndTime.ToUniversalTime();
            public DateTime NowBeginTime
            {
                get
                {
                    var now = DateTime.Now;
                    // Today's date with the shift's time of day, even if that moment has already
                    // passed; RealBeginTime moves it forward instead.
                    return new DateTime(now.Year, now.Month, now.Day, _beginTime.Hour, _beginTime.Minute, _beginTime.Second, DateTimeKind.Local);
                }
            }
            public DateTime NowEndTime
            {
                get
                {
                    var now = DateTime.Now;
                    return new DateTime(now.Year, now.Month, now.Day, _endTime.Hour, _endTime.Minute, _endTime.Second, DateTimeKind.Local);
                }
            }
            public DateTime RealBeginTime
            {
                get
                {
                    var now = DateTime.Now;
                    var result = new DateTime(now.Year, now.Month, now.Day, _beginTime.Hour, _beginTime.Minute, _beginTime.Second, DateTimeKind.Local);
                    // A time already past today moves to tomorrow: at 17:30, a shift beginning
                    // 08:00 gives tomorrow 08:00, and one beginning 20:00 gives today 20:00.
                    if (result < now) result = result.AddDays(1);
                    return result;
                }
            }
            public DateTime RealEndTime
            {
                get
                {
                    var now = DateTime.Now;
                    var result = new DateTime(now.Year, now.Month, now.Day, _endTime.Hour, _endTime.Minute, _endTime.Second, DateTimeKind.Local);
                    if (result < now) result = result.AddDays(1);
                    return result;
                }
            }
            public bool IsActive
            {
                get
                {
                    var utcNow = DateTime.Now;
                    // No days selected means the shift is never active; a partial day set is
                    // matched against today's weekday.
                    if (_daysOfWeek == DaysOfWeek.None) return false;
                    if (_daysOfWeek != DaysOfWeek.All)
                    {
                        var currDayOfWeek = DaysOfWeekHlp.ConvertDayOfWeek(utcNow.DayOfWeek);
                        if ((_daysOfWeek & currDayOfWeek) == DaysOfWeek.None) return false;
                    }
                    var beginUtcTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, _beginTime.Hour, _beginTime.Minute, _beginTime.Second);
                    var endUtcTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, _endTime.Hour, _endTime.Minute, _endTime.Second);
                    // Equal begin and end times mean the shift covers the whole day.
                    if (beginUtcTime == endUtcTime) return true;
                    // An overnight shift ends on the next day, so 22:00-06:00 checked today
                    // becomes today 22:00 to tomorrow 06:00.
                    if (endUtcTime < beginUtcTime)
                        endUtcTime = endUtcTime.AddDays(+1);
                    var startWorktimeDelayTime = Worktimes.SettingsService.SecurityService.CommonSettings.StartWorktimeDelayTime;
                    // The start delay lets a shift count as active before its nominal start. With
                    // a 15-minute delay and a begin of 08:00, it is active from just after 07:45
                    // until just before the end, since both bounds are exclusive.
                    if (utcNow > beginUtcTime.Add(-startWorktimeDelayTime) && utcNow < endUtcTime)
                        return true;
                    // The same window shifted back one day catches an overnight shift that began
                    // yesterday: for 22:00-06:00 checked at 03:00, the window is yesterday 22:00
                    // to today 06:00.
                    if (utcNow > beginUtcTime.AddDays(-1).Add(-startWorktimeDelayTime) && utcNow < endUtcTime.AddDays(-1))
                        return true;
                    return false;
                }
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
