using System;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// One entry of the operator actions log: when, by whom, what and why.
    /// </summary>
    [Serializable]
    public class ActionMessageHlp
    {
        public DateTime Time { get; set; }
        public string UserName { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}: {2}", Time.ToLocalTime(), UserName, Text);
        }
    }
}
