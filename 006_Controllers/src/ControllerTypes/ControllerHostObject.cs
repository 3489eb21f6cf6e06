using System;
using System.Linq;
using System.Runtime.InteropServices;
using FB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Controllers.Configuration;
using Controllers.RT;

namespace Controllers.ControllerTypes
{
    /// <summary>
    /// Хост-объект контроллера в дереве проекта (ItemTree узнаёт его по Guid). Держит экземпляр
    /// контроллера, а в исполнении - его прокси-FB, через который исполняемая среда получает
    /// пины контроллера (IMSController).
    /// </summary>
    [Guid("B040E180-D9EA-4BD4-BD2F-F3AC262D30BE")]
    [ComVisible(true)]
    [Serializable]
    public class ControllerHostObject : CompositeHostObject, IMSController
    {
        [NonSerialized]
        private ControllerProxyFB _proxyFB;

        public ControllerHostObject() : base()
        {
        }

        public ControllerInstance ControllerInstance
        {
            get { return (ControllerInstance)Instance; }
        }

        /// <summary>
        /// Прокси-FB узла в исполнении; null в разработке.
        /// </summary>
        public ControllerProxyFB ProxyFB
        {
            get { return _proxyFB; }
            set { _proxyFB = value; }
        }

        /// <summary>
        /// Глобальный пин исполняемой конфигурации для пина элемента; null, если его нет.
        /// </summary>
        public GlobalPinDef GetGlobalPin(int itemID, int index, PinTypes pinType, EItemPinType itemPinType)
        {
            if (_proxyFB == null || _proxyFB.Config == null)
                return null;
            return _proxyFB.Config.FindPinForMSId(new PinIDInItem(itemID, index, pinType, (ItemPinType)itemPinType));
        }

        /// <summary>
        /// Конфигурация FB из исполняемой (загруженной) конфигурации узла; null, если её нет.
        /// </summary>
        public FBConfig GetOriginFBConfig(int itemID)
        {
            if (_proxyFB == null || _proxyFB.Config == null)
                return null;
            return _proxyFB.Config.UserTasks.SelectMany(task => task.Items.OfType<FBConfig>())
                .FirstOrDefault(fb => fb.HasItemId && fb.ItemId == itemID);
        }

        /// <summary>
        /// Узел сам опрашивает другой узел, если использует связи с другими узлами, а тот
        /// доступен по Ethernet.
        /// </summary>
        public bool CanDirectConnect(ITreeItemHlp otherController)
        {
            var other = otherController.FBObject as ControllerHostObject;
            return other != null && ControllerInstance.UseOtherControllerConnection
                && other.ControllerInstance.GetPortForUpperScanDriver().Count > 0;
        }

        object IMSController.GetRTPin(int nID, int nIndex, PinTypes pt, EItemPinType pinType)
        {
            var globalPin = GetGlobalPin(nID, nIndex, pt, pinType);
            if (globalPin == null)
                return null;
            return _proxyFB.GlobalGroup.Items.OfType<ControllerPin>().FirstOrDefault(pin => pin.GlobalPin == globalPin);
        }

        object IMSController.GetControllerHostItem(EControllerHostType hostType)
        {
            return null;
        }
    }
}
