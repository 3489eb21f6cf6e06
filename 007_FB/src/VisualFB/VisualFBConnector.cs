/*
 * Links a visual control to a function block that it finds by Rid among the children of its
 * attribute's tree item. Connect resolves the tree item and the block. ToRuntime builds a
 * VisualPinDef with inverted direction for each visible pin and wires the pins either across
 * components through the scan manager or directly through the block, then binds them to
 * ProxyManager pins unless the block is directly connected. ToDesign tears down the same links
 * using the cycle and attribute indexes saved by ToRuntime. The DesignMode setter drives these
 * transitions, and incoming pin data raises a change flag and is forwarded to the control at
 * runtime.
 */
using System;
using System.Runtime.InteropServices;
using FB.TreeStruct;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using ITreeObject = SelbeLiaLib.ITreeObject;
using TARGET_PIN_ID = SelbeLia.Interfaces.TARGET_PIN_ID;
using TARGET_PIN_DEF = SelbeLia.Interfaces.TARGET_PIN_DEF;

namespace FB.VisualFB
{
	/// <summary>
	/// Класс, реализующий общие действия для подключения визуального ФБ.
	/// От него наследуются визуальные элементы.
	/// </summary>
	[Serializable]
	[ComVisible(true), Guid("6A2FFC22-DF81-42e9-9BF6-E9B285A8D9E9")]
    public class VisualFBConnector : StaticFBBase
	{
		/// <summary>
		/// The Rid is stored on the control, not here, so it stays shared with the control.
		/// </summary>
		private readonly INetVisualControl _controlBase;
		private VisualFBBase _fb;
		[NonSerialized]
		private ITreeItemHlp _fbItem;
		[NonSerialized]
		private IAttributeHlp _attribute;
		[NonSerialized]
		private ProxyManagerHlp _proxyManager;
		/// <summary>
		/// _attrIndex and _cycleID are captured in ToRuntime and reused by ToDesign, so
		/// disconnection targets the same cycle slot that was connected.
		/// </summary>
		private int _attrIndex;
		private int _cycleID;

		/// <summary>
		/// Set by OnPinReceive and cleared only through IsPinDataChanged(true).
		/// </summary>
		[NonSerialized]
		private bool _pinChanged = false;

		/// <summary>
		/// Вычисленное имя ФБ, кешируем, чтобы не вычислять каждый раз имя при записи трейсов
		/// </summary>
		private string _cachedFBName;

		/// <summary>
		/// Атрибут, на котором размещен визуальный элемент.
		/// Доступ для назначения настройки визуальных элементов
		/// </summary>
		public IAttributeHlp Attribute
		{
			get { return _attribute; }
			set { _attribute = value; }
		}

        public string Rid
        {
            //используется в OnPinReceive для записи трейсов
            get
			{
				return _controlBase.VisualFBRid;
			}
			set
			{
				_controlBase.VisualFBRid = value;
			}
		}

		/// <summary>
		/// Параметр доступен только для чтения. Используется в реализации визуальных элементов
		/// для получения настроек
		/// </summary>
		public ProxyManagerHlp ProxyManager
		{
			get { return _proxyManager; }
			set { _proxyManager = value; }
		}

		public VisualFBConnector(INetVisualControl controlBase)
		{
			_controlBase = controlBase;
        }

        /// <summary>
        /// Полное сетевое имя ФБ.
        /// Вызывается в OnPinReceive для вывода трейсов, поэтому используем кеширование, что бы
        /// не дергать имя слишком часто
        /// </summary>
        public string FBName
        {
            get
            {
                try
                {
						// While in design mode the name is recomputed on every read; at runtime it
						// is computed once, until DesignMode is next set to false.
						if (_designMode || _cachedFBName == null)
						{
							_cachedFBName = TreeItemHlp.GetKKSOrName(EKKSUsing.kksuseControlText);
						}
						return _cachedFBName;
				}
				catch (Exception)
				{
					// Any failure, including an unresolved tree item, yields an empty string
					// instead of an exception.
					return "";
				}
			}
		}

		public string FBNameNotKKS
		{
			get
			{
				try
				{
					// Reading TreeItemHlp may connect and disconnect temporarily when the
					// connector is not connected.
					return TreeItemHlp.DisplayName;
				}
				catch (Exception)
				{
					return "";
				}
			}
		}

		public ITreeItemHlp TreeItemHlpOrNull
		{
			get
			{
				try
				{
					return TreeItemHlp;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		public bool DesignMode
		{
			get { return _designMode; }
			set
			{
				// Leaving design mode clears the cached name and runs ToRuntime before the flag
				// becomes false. Entering design mode sets the flag first and then runs ToDesign.
				if (!value)
				{
					_cachedFBName = null;
					ToRuntime();
					_designMode = false;
				}
				else
				{
					_designMode = true;
					ToDesign();
				}
			}
		}

		/// <summary>
		/// Функция отключения визуального ФБ.
		/// </summary>
		protected override void ToDesign()
		{
			// Nothing to undo if the block was never resolved.
			if (_fbItem == null || _fb == null)
				return;
            
			//удаляем связи входов/выходов ФБ
			//Если ФБ располагается вне компонентов, то может удалить связи напрямую, используя ссылку на ФБ. Нужно для ST ФБ, который
			//предполагается вынести в отдельный компонент
			if (_fbItem.CompIndex != -2)
			{
				int nPinCnt = Root.Items.Count;
				TARGET_PIN_ID[] targetPinID = new TARGET_PIN_ID[nPinCnt];
				int[] iSrcPinID = new int[nPinCnt];
				for (int nPin = 0; nPin < nPinCnt; nPin++)
				{
					VisualPinDef pinDef = (VisualPinDef) Root.Items[nPin];
					targetPinID[nPin].lItemID = _fbItem.ID;
					// The target index is the proxy pin ID returned by ConnectToOtherComp in
					// ToRuntime. Direction maps the same way as at connect time: DG_Output becomes
					// PT_PIN, and everything else becomes PT_POUT.
					targetPinID[nPin].lIndexInItem = pinDef.OtherCompProxyPinID;
					targetPinID[nPin].pt = pinDef.PTType == NativePinTypes.DG_Output ? PinTypes.PT_PIN : PinTypes.PT_POUT;
					iSrcPinID[nPin] = pinDef.VisualPinID;
				}
                try
                {
				    _fbItem.Project.ScanManager.DisconnectToOtherComp(_cycleID, _attrIndex, iSrcPinID, targetPinID, _fbItem.CompIndex);
                }
                catch (Exception ex)
                {
                    // A failed disconnect is only logged, and the pin list is still cleared below.
                    TimedTrace.WriteException(false, ex, this, _cycleID, _attrIndex, iSrcPinID, targetPinID, _fbItem.CompIndex);
                }
			}
			else
			{
				_fb.DisconnectVisualControlPins(_fbItem.CompIndex, _cycleID, _attrIndex, Root.Items);

				// Для direct FB очищаем соединения RTPinHlp на визуальных пинах
				if (_fb.DirectConnection)
				{
					// Each pin is cleaned up on its own so one failure does not leave the others
					// connected.
					foreach (VisualPinDef vpd in Root.Items)
					{
						try
						{
							vpd.RemoveRTPinConnections();
						}
						catch (Exception ex)
						{
							TimedTrace.WriteException(false, ex);
						}
					}
				}
			}
            // Clearing happens on both paths, so the next ToRuntime starts from an empty pin list.
            Root.Items.Clear();
		}

		/// <summary>
		/// Функция подключения визуального ФБ.
		/// </summary>
		protected override void ToRuntime()
		{
			//Разрешаем создавать ФБ
			Connect();
			// Connect may leave the block unresolved, for example with an empty Rid or no
			// attribute; runtime wiring is then skipped.
			if (_fb == null || _fbItem == null)
				return;

			//Получаем индекс атрибута в цикле для подключения к нему ФБ
			_attrIndex = Attribute.IndexInCycle;
			//Получаем ID цикла для подключения к нему ФБ
			_cycleID = Attribute.TreeItem.CycleID;

			//сбрасываем информацию о старых подключениях
			Root.Items.Clear();

			// Holds, in Root.Items order, the IDs that the ProxyManager pins are linked to below.
			int[] proxyIDList;

			//создаем новый список описаний пинов для подключения к SG
			foreach (PinDef pin in Fb.VisualPins.Root.VisibleItems)
			{
                //создаем s функциональный пин определения отображаемого пина
                var vDef = new VisualPinDef();
                //в качестве типа указываем противоположный по типу
                vDef.ID = pin.ID;
                vDef.Name = pin.Name;
                // Direction is inverted so that the visual side mirrors the block's pin: a block
                // Pin becomes a visual Pout, and a block Pout becomes a visual Pin.
                vDef.Type = (pin.Type == PinType.Pin ? PinType.Pout : PinType.Pin);
                vDef.ValueType = pin.ValueType;
                vDef.DefaultValue = pin.DefaultValue;
				//выделение и присвоение ID, необходимого для создания пинов в ProxyManager
				vDef.VisualPinID = _proxyManager.CreateNewID();
				//Дополняем список пинов не подключенным визуальным пином.
				Root.AddItem(vDef);
			}

			//Подключение
			if (_fbItem.CompIndex != -2)
			{
				int nPinCnt = Root.Items.Count;
				TARGET_PIN_ID[] targetPinID = new TARGET_PIN_ID[nPinCnt];
				int[] iSrcPinID = new int[nPinCnt];
				for (int nPin = 0; nPin < nPinCnt; nPin++)
				{
					VisualPinDef pinDef = (VisualPinDef) Root.Items[nPin];
					targetPinID[nPin].lItemID = _fbItem.ID;
					// Here the target index is the pin's position in Root.Items. ToDesign instead
					// uses the returned OtherCompProxyPinID.
					targetPinID[nPin].lIndexInItem = nPin;
					targetPinID[nPin].pt = pinDef.PTType == NativePinTypes.DG_Output ? PinTypes.PT_PIN : PinTypes.PT_POUT;
					iSrcPinID[nPin] = pinDef.VisualPinID;
				}
				// The returned definitions are read by position, one per source pin.
				TARGET_PIN_DEF[] targetPinDefs = _fbItem.Project.ScanManager.ConnectToOtherComp(_attribute.ID, _cycleID, _attrIndex, iSrcPinID, targetPinID, _fbItem.CompIndex);
				proxyIDList = new int[nPinCnt];
				for (int nPin = 0; nPin < nPinCnt; nPin++)
				{
					proxyIDList[nPin] = targetPinDefs[nPin].lID;
					VisualPinDef pinDef = (VisualPinDef) Root.Items[nPin];
					// Saved so that ToDesign can address this pin on disconnect.
					pinDef.OtherCompProxyPinID = targetPinDefs[nPin].lID;
					var pinValue = new PinValue(targetPinDefs[nPin].varValue.ToObject(),
					                            targetPinDefs[nPin].dwValidity,
					                            Conversions.FILETIMEToDateTimeUtc(targetPinDefs[nPin].ftTime));
					// The variant is cleared after ToObject has copied its value out. The pin is
					// then seeded with that value, its validity and the UTC time from the
					// FILETIME.
					targetPinDefs[nPin].varValue.Clear();
					pinDef.RTPinHlp.SetValue(pinValue);
				}
			}
			else
			{
				//подключаем информацию о пинах к FBBase, получаем ID пинов, как RTPinHlp
				proxyIDList = _fb.ConnectVisualControlPins(_fbItem.CompIndex, _cycleID, _attrIndex, Root.Items);
			}

			//связываем RTPinHlp визуального пина с пином в ProxyManager
			if (!_fb.DirectConnection)
			{
				// proxyIDList is consumed in the same order as Root.Items, which is the order both
				// connection paths produced it in.
				int nPinCounter = 0;
				foreach (VisualPinDef vPinDef in Root.Items)
				{
					int proxyPinID = _proxyManager.AddPin(
						vPinDef.PTType == NativePinTypes.DG_Output ? PinTypes.PT_PIN : PinTypes.PT_POUT,
						proxyIDList[nPinCounter++],
						vPinDef.VisualPinID);

					// With a direct connection no proxy pins are created; otherwise each visual
					// pin's RTPinHlp follows its proxy pin.
					_proxyManager.GetPin(proxyPinID).Connect(vPinDef.RTPinHlp);
				}
			}
		}

        /// <summary>
        /// Возвращает экземпляр подключенного VisualFB.
        /// Если ранее не были установлены соединения, что возможно, если их не устанавливает родительский объект, то они устанавливаются непосредственно этой функцией
        /// </summary>
        public VisualFBBase Fb
		{
			get
			{
				// An unconnected connector is connected only for this read and then disconnected
				// again, which clears both _fb and _fbItem; the returned reference is still valid.
				bool needDisconnect = _fb == null;
				//если диалоговый ФБ еще не подключен - моментальное его подключение
				if (needDisconnect)
				{
					Connect();
				}
				VisualFBBase fb = _fb;
				if (needDisconnect)
				{
					Disconnect();
				}
				return fb;
			}
		}

		/// <summary>
		/// Сетевое описание ФБ.
		/// Если ранее не были установлены соединения, что возможно, если их не устанавливает родительский объект, то они устанавливаются непосредственно этой функцией
		/// </summary>
		public ITreeItemHlp TreeItemHlp
		{
			get
			{
				// Same temporary connect-and-disconnect as Fb, keyed on _fbItem instead of _fb.
				bool needDisconnect = _fbItem == null;
				//если диалоговый ФБ еще не подключен - моментальное его подключение
				if (needDisconnect)
				{
					Connect();
				}
				var fbItemHlp = _fbItem;
				if (needDisconnect)
				{
					Disconnect();
				}
				return fbItemHlp;
			}
		}
		/// <summary>
		/// Подключиться к связанному ФБ.
		/// </summary>
		public void Connect()
		{
			// Does nothing when already resolved. Otherwise it needs a non-empty Rid and an
			// attribute.
			if (_fb != null && _fbItem != null)
				return;

			if (Utils.IsEmpty(this.Rid))
				return;

			if (Attribute == null)
				return;

			// A child that is not an ITreeItemHlp leaves _fbItem null, and so does a missing
			// child.
			_fbItem = Attribute.TreeItem.GetChild(this.Rid) as ITreeItemHlp;

			if (_fbItem == null)
				return;

			// The direct cast throws InvalidCastException if the block object is not a
			// VisualFBBase.
			_fb = (VisualFBBase) ((ITreeObjectHlp) _fbItem).FBObject;
		}

		/// <summary>
		/// Отключиться от связанного ФБ.
		/// </summary>
		public void Disconnect()
		{
			_fb = null;
			_fbItem = null;
		}

		public bool IsConnected
		{
			get
			{
				// Checks whether the block exists without connecting, so _fb and _fbItem are left
				// untouched.
				if (_fbItem != null)
					return true;
				if (Utils.IsEmpty(this.Rid))
					return false;
				if (this.Attribute == null)
					return false;

				if (this.Attribute.TreeItem.GetChild(this.Rid, false) == null)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Обработчик при изменении данных на пине.
		/// </summary>
		protected override void OnPinReceive(int pinID, bool valueChanged)
		{
			// Устанавливаем флаг, что данные изменились.
			if (valueChanged)
				_pinChanged = true;

			// Передаем сообщение базовому классу.
			base.OnPinReceive(pinID, valueChanged);
			
			// Передаем сообщение родительскому визуальному элементу
			if (_designMode)
				return;
			try
			{
				_controlBase.OnPinReceive(pinID, valueChanged);
			}
			catch (Exception ex)
			{
				// An exception from the control is logged with the block's display name and does
				// not reach the caller.
				TimedTrace.WriteException(false,ex, this.FBNameNotKKS);
            }
		}

		/// <summary>
		/// Метод проверки изменения данных на пинах ФБ с момента последнего вызова.
		/// </summary>
		/// <param name="reset"></param>
		/// <returns></returns>
		public bool IsPinDataChanged(bool reset)
		{
			// Запоминаем текущее значение флага обновления.
			bool pinChanged = _pinChanged;

			// Если необходимо, сбрасываем этот флаг.
			if (reset)
				_pinChanged = false;

			// Passing reset false only peeks, so a later call still sees the change.
			return pinChanged;
		}


		/// <summary>
		/// Проверка прав пользователя для информации.
		/// </summary>
		/// <param name="guidRight"></param>
		/// <param name="comment"></param>
		/// <returns></returns>
		public bool CheckPermission(Guid guidRight, string comment)
		{
			//извлекаем описание прав из данных
			FB.Persist.FBRightDefinition right;
			// Any failure to read the right, for example an unconnected block where Fb is null,
			// denies permission.
			try
			{
				right = Fb.GetRawRightByID(guidRight.ToString());
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(ex);
                return false;
			}
            // The audit comment becomes "comment\nshort name (parent display name) (attribute full
            // name)"; e.g. "Open" turns into "Open\nNAME (Parent) (Attr)".
            string newComment = string.Format("{0}\n{1} ({2}) ({3})", comment, 
                                                    TreeItemHlp.GetKKSOrName(
                                                        EKKSUsing.kksuseActionList, 
                                                        EItemNameFormat.infShortName),
                                                    ((ITreeObjectHlp)TreeItemHlp.Parent).DisplayName,
                                                    Attribute.FullDisplayName);
			//проверяем наличие прав
			return TreeItemHlp.RTPermissions.CheckPermission(SelbeLia.Common.Rights.GetRightByEnum(right.ParentRight),
			                                                 guidRight, null, newComment);
		}

	}
}
