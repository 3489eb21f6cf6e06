using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using FB.Persist;
using SelbeLia.FB;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace FB
{
    /// <summary>
    /// Связь ФБ с деревом, хранение измененных пользователем элементов и члены интерфейсов
    /// среды исполнения, которых нет в основной части класса.
    /// </summary>
    public partial class FBDesignBase
    {
        /// <summary>
        /// Идентификаторы свойств ФБ (CatID.FB).
        /// </summary>
        public static class FBPropID
        {
            public const int IsPinPriority = 0;
        }

        /// <summary>
        /// Элемент дерева, в котором размещен ФБ (устанавливается через put_TreeItem).
        /// </summary>
        [NonSerialized]
        protected ITreeItemHlp _treeItem;

        /// <summary>
        /// Событие изменения значения пина ФБ (по ID пина).
        /// </summary>
        public event PinChangedHaldler PinValueChanged;

        /// <summary>
        /// Измененные пользователем элементы в хранимом виде (сохраняются вместе с ФБ).
        /// </summary>
        [Browsable(false)]
        [XmlArray("ChangedItems")]
        [XmlArrayItem("Pin", typeof(PersistPin))]
        [XmlArrayItem("Pout", typeof(PersistPout))]
        [XmlArrayItem("Group", typeof(PersistGroup))]
        public PersistItemBase[] ChangedItems
        {
            get { return _changedItems == null ? null : (PersistItemBase[])_changedItems.ToArray(typeof(PersistItemBase)); }
            set { _changedItems = value == null ? null : new ArrayList(value); }
        }

        #region IFB

        /// <summary>
        /// Пин по его выпуклому порядковому номеру (см. get_ItemGlobalIndex).
        /// </summary>
        public SelbeLia.Interfaces.IPinInternal GetFBPinByIndex(int index)
        {
            PinDef[] pins = GetAllPinsAndPouts();
            Array.Sort(pins);
            return pins[index].RTPinHlp.Pin;
        }

        public virtual void OnPinValueChanged(int pinId)
        {
            PinChangedHaldler handler = PinValueChanged;
            if (handler != null)
                handler(pinId);
        }

        #endregion

        void IFBControl.OnSuspendedStateChanged(bool bSuspended, bool bRuntimeStarted)
        {
        }

        object IFBControl.CloneFb(uint dwFlags)
        {
            throw new NotSupportedException();
        }

        void IFBEvents.get_EventProp(int nEvent, EFBEventProps nProp, out string pbstrValue)
        {
            PersistEvent[] events = GetEvents();
            if (events == null || nEvent < 0 || nEvent >= events.Length)
                throw new ArgumentOutOfRangeException("nEvent", nEvent, "Индекс вне диапазона");
            pbstrValue = nProp == EFBEventProps.fbepDescription ? events[nEvent].Description : null;
        }

        /// <summary>
        /// Перечень собственных действий для под-объекта (в основной части они добавляются
        /// к перечню создаваемых элементов).
        /// </summary>
        public virtual object get_CustomActionsList(ITreeObject pChildItem)
        {
            return null;
        }
    }
}
