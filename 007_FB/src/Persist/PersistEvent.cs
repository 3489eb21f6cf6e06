using System;
using System.Xml.Serialization;
using SelbeLia.Common;
using SelbeLia.Common.Events;

namespace FB.Persist
{
    /// <summary>
    /// Описание события (сообщения), которое генерирует ФБ.
    /// Событие задается либо своими идентификатором и именем, либо системным событием ФБ.
    /// </summary>
    [Serializable]
    public class PersistEvent
    {
        /// <summary> Идентификатор события, заданный при объявлении </summary>
        [XmlAttribute]
        public int ID;

        [XmlAttribute]
        public string Name;

        /// <summary> Описание события </summary>
        [XmlAttribute]
        public string Description;

        /// <summary> Категория сообщения по умолчанию </summary>
        [XmlAttribute]
        public int Category;

        [XmlAttribute]
        public uint Flags;

        /// <summary> Системное событие ФБ, которое описывает данное событие </summary>
        [XmlAttribute]
        public FBSystemEvent SystemEvent;

        /// <summary> Тексты сообщения по номеру текста </summary>
        [XmlElement("Text")]
        public string[] Texts;

        /// <summary>
        /// Идентификатор системного события: отрицательный номер события.
        /// </summary>
        public static int GetSystemID(FBSystemEvent e)
        {
            return -(int)e;
        }

        [XmlIgnore]
        public int ResultID
        {
            get { return SystemEvent == FBSystemEvent.None ? ID : GetSystemID(SystemEvent); }
        }

        [XmlIgnore]
        public string ResultName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name) || SystemEvent == FBSystemEvent.None)
                    return Name;
                return MSConstants.FBSystemEventNames[(int)SystemEvent];
            }
        }

        [XmlIgnore]
        public int ResultCategory
        {
            get { return Category; }
        }

        [XmlIgnore]
        public uint ResultFlags
        {
            get { return Flags; }
        }

        /// <summary>
        /// Текст сообщения с номером textIndex; без такого текста - имя события.
        /// </summary>
        public string GetText(int textIndex)
        {
            if (Texts != null && textIndex >= 0 && textIndex < Texts.Length)
                return Texts[textIndex];
            return ResultName;
        }
    }
}
