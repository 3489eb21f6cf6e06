using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Gui.Windowless;
using SelbeLia.Hlp;
using SelbeLia.Common.Interfaces;
using SelbeLiaLib;

namespace FB.VisualFB
{
  /// <summary>
  /// Базовый класс для визуальных контролов канального уровня.
  /// </summary>
  /// <remarks>
  /// Предоставляет возможность экземпляру контрола работать со ссылкой на
  /// визуальный блок.
  /// <see cref="VisualWindowlessControlBase.FBConnector">FBConnector</see>
  /// предоставляет полный набор функций для обеспечения связи контрола и
  /// ФБ. Реализует интерфейс <b>IVisualControl</b> для поддержки совместной работы 
  /// визуальных контролов и визуальных ФБ в конструкторе.
  /// Также реализует интерфейс <b>IRTObject</b>.
  ///	Реализует интерфейс <b>IRedrawControl</b> для поддержки объектами этого типа аттрибутов
  /// обновлния отображения объектов.
  /// 
  /// Пример организации визуального контрола представлен в разделе <a
  /// href="guid:67487F9A-DED4-47ac-9E31-5A6A876EDE1B">Разработка нового визуального
  /// контрола для реального времени</a> 
  /// </remarks>
  [Serializable]
  [ComVisible(true)]
  [Guid("E555AB31-F815-4824-932C-97972A0D0B1F")]
  public class VisualWindowlessControlBase : WindowlessControlBase, IVisualControl, IRTObject, INetVisualControl, IRedrawControl
  {
    /// <summary>
    /// The connector is not serialized and is created in the constructor or after deserialization,
    /// so code elsewhere may treat it as non-null.
    /// </summary>
    [NonSerialized]
    [Browsable(false)]
    public readonly VisualFBConnector FBConnector;

    public VisualWindowlessControlBase()
    {
      FBConnector = new VisualFBConnector(this);
    }

    [OnDeserialized]
    private void OnDeserializedCreateConnector(StreamingContext context)
    {
      typeof(VisualWindowlessControlBase).GetField("FBConnector").SetValue(this, new VisualFBConnector(this));
    }


    /// <summary>
    /// Инициализация визуального контрола
    /// </summary>
    protected virtual void ToRuntime()
    { }

    protected virtual void ToDesign()
    {
      this.CloseForm();
    }

    protected virtual void OnPinReceive(int pinID, bool valueChanged)
    { }

    private string _visualFBRid;

    [Browsable(false)]
    public string VisualFBRid
    {
      get { return _visualFBRid; }
      set { _visualFBRid = value; }
    }

    /// <summary>
    /// Any failure while resolving the tree item yields an empty name, so the designer property
    /// grid never sees an exception here.
    /// </summary>
    [DisplayName("ФБ"), Description("Имя связанного ФБ в дереве"),Category("Общие")]
    public string FullFbName
    {
      get
      {
        try
        {
          if (FBConnector != null && FBConnector.TreeItemHlp != null)
          {
            return FBConnector.TreeItemHlp.FullName;
          }
        }
        catch { }
        return string.Empty;
      }
    }


    #region VisualWindowlessControlBase.htm

    #region IVisualControl


    void IVisualControl.put_Attribute(object pUnkAttr)
    {
      FBConnector.Attribute = pUnkAttr != null ? IAttributeHlp.New((IAttribute)pUnkAttr) : null;
    }

    void IVisualControl.put_FunkBlockRID(string wszRID)
    {
      FBConnector.Rid = wszRID;
    }

    /// <summary>
    /// Bounds are narrowed to short; a size above 32767 would wrap.
    /// </summary>
    void IVisualControl.get_DefaultSize(out short psWidth, out short psHeight)
    {
      psWidth = (short)this.Bounds.Width;
      psHeight = (short)this.Bounds.Height;
    }

    void IVisualControl.put_ProxyManager(object pUnkProxy)
    {
      FBConnector.ProxyManager = new ProxyManagerHlp((IMSProxyManager)pUnkProxy);
    }

    void IVisualControl.get_FBName(out string pbstrFBName)
    {
      pbstrFBName = FBConnector.FBName;
    }

    object IVisualControl.PerformDrop(int bRButton, int wndHost)
    {
      return null;
    }

    /// <summary>
    /// The connection string is split on newline and the second part is taken as the block RID, so
    /// it must have at least two parts or indexing throws.
    /// </summary>
    void IVisualControl.SetFBConnection(string szConnectionString, uint dwFlags)
    {
      var parts = szConnectionString.Split(new []{'\n'});

      string rid = parts[1];

      // A RID not found among the children of the attribute's tree item is ignored silently.
      var fb = FBConnector.Attribute.TreeItem.GetChild(rid) as ITreeItemHlp;
      if (fb == null)
      {
        return;
      }
      
      // A block declaring no controls is treated as an error, while a block whose list just lacks
      // this type leaves the link unchanged.
      var controlsTypes = VisualControlChooser.GetControlsTypes(fb.FBObject.GetType());
      if (controlsTypes.Count == 0)
      {
        throw new Exception("У ВФБ не заданно ни одного контрола.");
      }

      if (controlsTypes.Contains(GetType()))
      {
        FBConnector.Rid = rid;
      }
    }

    bool IVisualControl.IsPinDataChanged(bool bReset)
    {

      return FBConnector.IsPinDataChanged(bReset);


    }

    string IVisualControl.get_FunkBlockRID()
    {
      return FBConnector.Rid;
    }
    #endregion


    #region IRTObject

    void IRTObject.get_DesignMode(out int pbDesignMode)
    {
      pbDesignMode = FBConnector.DesignMode ? 1 : 0;
    }

    /// <summary>
    /// Zero means runtime, any other value means design; the flag is stored before the switch hooks
    /// run so they see the new mode.
    /// </summary>
    void IRTObject.put_DesignMode(int bDesignMode)
    {
      FBConnector.DesignMode = bDesignMode != 0;

      if (bDesignMode == 0)
      {
        ToRuntime();
      }
      else
      {
        ToDesign();
      }
    }

    #endregion

    #endregion
    #region internal
    #region PriorityOfVisualPouts
    /// <summary>
    /// Not serialized: null means not yet read, so the value is fetched again after
    /// deserialization.
    /// </summary>
    [NonSerialized]
    private int? _defaultPriorityOfVisualControl;
    /// <summary>
    /// Значение аттрибута DefaultPriorityOfVisualControl контроллера, в котором расположен данный визуальный контрол
    /// </summary>
    protected virtual int PriorityOfVisualPouts
    {
      get
      {
        // With no controller, 0 is returned without caching, so a later call retries once a
        // controller is reachable.
        if (_defaultPriorityOfVisualControl == null)
        {
          var controller = Controller;

          if (controller == null)
            return 0;

          _defaultPriorityOfVisualControl = controller.DefaultPriorityOfVisualControl;
        }

        return _defaultPriorityOfVisualControl.Value;
      }
    }


    /// <summary>
    /// Assigns the controller's default priority to each visible output pin of the linked block; a
    /// priority of 0 turns this off.
    /// </summary>
    private void SetPriorityToFBVisualPouts()
    {
      try
      {
        if (PriorityOfVisualPouts == 0) 
          return;

        // выходные пины этого ФБ
        if (FBConnector.DesignMode || FBConnector.Fb == null)
          return;

        var controller = CachedController;
        if (controller == null) return;

        int fbID = FBConnector.Fb.TreeItemHlp.ID;
        int priorityOfVPouts = PriorityOfVisualPouts;

        // The index counts every visible pin, not only outputs, so it matches the pin position in
        // the visible list.
        int index = 0;
        foreach (PinDef root in FBConnector.Fb.VisualPins.Root.VisibleItems)
        {
          if (root.Type == PinType.Pout)
          {
            controller.SetPriorityToPin(new PinIDInItem(fbID, index, PinTypes.PT_POUT, ItemPinType.Visual), priorityOfVPouts);
          }

          index++;
        }

      }
      catch (Exception e)
      {
        TimedTrace.WriteException(false, e);
      }
    }

    /// <summary>
    /// Only the flag is non-serialized; it resets after deserialization, so the controller is
    /// looked up again then. A null result is cached too.
    /// </summary>
    [NonSerialized]
    private bool _cachedControllerAssigned;
    private INetController _cachedController;
    private INetController CachedController
    {
      get
      {
        if (!_cachedControllerAssigned)
        {
          _cachedControllerAssigned = true;
          _cachedController = Controller;
        }
        return _cachedController;
      }
    }

    /// <summary>
    /// Контроллер, в котором указан данный визуальный контрол
    /// </summary>
    private INetController Controller
    {
      get
      {
        // No controller is resolved in design mode or without a linked block.
        if (FBConnector.DesignMode || FBConnector.Fb == null)
          return null;

        ITreeItemHlp controllerItem = FBConnector.Fb.TreeItemHlp.GetParent(EParentType.ptController);

        if (controllerItem == null)
          return null;

        var controller = controllerItem.FBObject as INetController;

        return controller;
      }
    }
    #endregion
    #endregion



    #region INetVisualControl Members


    void INetVisualControl.OnPinReceive(int pinID, bool valueChanged)
    {
      OnPinReceive(pinID, valueChanged);
    }

    #endregion

    #region IRedrawControl Members

    /// <summary>
    /// Тип обновления контрола
    /// </summary>
    [Browsable(false)]
    public virtual RedrawKindEnum RedrawKind
    {
      // The setter is empty, so assigning a value has no effect; derived classes override to
      // change it.
      get { return RedrawKindEnum.RKE_OnChangeRedraw; }
      set  {  }
    }

    /// <summary>
    /// Период циклического обновления объекта на экране
    /// </summary>
    [Browsable(false)]
    public virtual int RedrawPeriod
    {
      get { return 0; }
      set  {  }
    }

    #endregion
    
  }//!class VisualWindowlessControlBase

}//!namespace FB.VisualFB
