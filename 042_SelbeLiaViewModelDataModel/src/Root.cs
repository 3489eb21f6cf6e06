using System.Collections.Generic;
using System.Xml.Serialization;
using TranslatorST;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Корень модели представления проекта: окна, типы, ресурсы и настройки HMI.
    /// </summary>
    public class Root
    {
        public Element[] Mnemoschemes;

        public Element[] Types;

        public UID StartMnemoscheme;

        public UID StartScreen;

        public Resource[] Resources;

        [XmlIgnore]
        public IType[] DataTypes;

        public ConvertationType[] ConverterTypes;

        /// <summary>
        /// Задачи экрана (STtoJS.JSTask).
        /// </summary>
        [XmlIgnore]
        public object[] ScreenTasks;

        public ProtocolTask[] ProtocolTasks;

        public Operator[] Operators;

        public List<Group> Groups;

        public List<Permission> Permissions;

        public bool NeedLocalNetworkAuth;

        public int UpdateInterval;

        public int FlashInterval;

        public string RequestServerPrefix;

        public string FullScreenMode;

        public string ProjectName;

        public bool BrowserLog;

        public string Language;

        public bool DisableScale;

        public bool PageAdaptation;

        public string DialogFontName;

        public double DialogFontSize;

        public double DialogHeaderSize;

        public string RedundancyIP;

        public string MainIP;

        public int WebPort;

        public bool OfflineMode;
    }
}
