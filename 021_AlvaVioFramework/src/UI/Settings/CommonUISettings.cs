using System;

namespace AlvaVio.Framework.UI.Settings
{
    /// <summary>
    /// Общие сведения интерфейса среды для окна "О программе": бета-версия и дата окончания
    /// срока действия (DateTime.MaxValue - без срока). Сами значения задает программа, которая их знает.
    /// </summary>
    public class CommonUISettings
    {
        private static readonly CommonUISettings _instance = new CommonUISettings();

        public static CommonUISettings Instance
        {
            get { return _instance; }
        }

        public bool IsBeta { get; set; }

        public DateTime EndDate { get; set; } = DateTime.MaxValue;
    }
}
