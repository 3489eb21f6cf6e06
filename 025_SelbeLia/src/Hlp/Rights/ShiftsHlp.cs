/*
 * Reads the project runtime's current work time into a plain holder of shift name, start and end.
 */
using System;


namespace SelbeLia.Hlp.Rights
{
    public class ShiftsHlp
    {
        private readonly IProjectHlp _project;

        public ShiftsHlp(IProjectHlp project)
        {
            _project = project;
        }

        public ShiftHlp CurrentShift
        {
            get
            {
                string name;
                DateTime start, end;

                // Each get calls the runtime again and returns a new ShiftHlp, so nothing is
                // cached and two reads may differ.
                _project.Project.RTActions.GetCurWorkTime(out name, out start, out end);
                var shiftHlp = new ShiftHlp {Name = name, Start = start, End = end};
                return shiftHlp;
            }
        }
    }

    public class ShiftHlp
    {
        public string   Name;          // имя смены 
        public DateTime Start;          // время начала смены
        public DateTime End;          // время конца смены
    }
}
