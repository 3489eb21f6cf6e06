/*
 * Picks and creates the visual control for a function block that is dropped onto a screen.
 * put_FunkBlockRID stores the block's RID and must be called before put_Attribute, because
 * put_Attribute uses that RID to find the matching tree child and keeps the runtime type of its
 * block object. PerformDrop, also reached through ChooseControl, gets the control types declared
 * on that type from GetControlsTypes. On a right-button drop it lets the user choose one from a
 * context menu, then creates the chosen control and passes it the RID. Most of the other interface
 * members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Hlp;
using SelbeLiaLib;
using AlvaVio.Library.Gui.Windowless;

using System.Resources;


namespace FB.VisualFB
{
  /// <summary>
  /// Класс для создания визуальных контролов в конструкторе экранов.
  /// На данный момент это класс используется Экранизатором для создания визуального контрола (<see cref="IVisualControl"/>).
  /// </summary>
  [Serializable]
  [ComVisible(true)]
  [Guid("2F2F1A27-04F6-47cf-A858-9EEFBD68C0D4")]
  public class VisualControlChooser : PersistStreamImpl, IVisualControl, IControlChooser
  {

    #region IVisualControl Members

    private string _rid;
    /// <summary>
    /// This field is not serialized, so after deserialization it stays null until put_Attribute
    /// runs again.
    /// </summary>
    [NonSerialized]
    private Type _fbType;

    public void put_Attribute(object pUnkAttr)
    {
      if (pUnkAttr != null)
      {
        var fb = IAttributeHlp.New((IAttribute)pUnkAttr).TreeItem.GetChild(_rid) as ITreeItemHlp;
        _fbType = fb.FBObject.GetType();
      }
    }


    public void put_FunkBlockRID(string wszRID)
    {
      _rid = wszRID;
    }

    public void get_DefaultSize(out short psWidth, out short psHeight)
    {
      psWidth = psHeight = 1;
    }

    public void put_ProxyManager(object pUnkProxy)
    {
      throw new NotSupportedException();
    }

    public void get_FBName(out string pbstrFBName)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Actions

    /// <summary>
    /// A VisualFBAttribute takes precedence and yields its single type. Otherwise a
    /// VisualControlsAttribute yields its default first and then its extra types, so default A with
    /// extras B and C gives [A, B, C]. With neither attribute the list is empty.
    /// </summary>
    public static List<Type> GetControlsTypes(Type fbType)
    {
      var controls = new List<Type>();

      var attr = Attribute.GetCustomAttribute(fbType, typeof(VisualFBAttribute));
      if (attr == null)
      {
        var atts = Attribute.GetCustomAttribute(fbType, typeof(VisualControlsAttribute)) as VisualControlsAttribute;
        if (atts != null)
        {
          controls.Add(atts.DefaultVisualControlType);
          controls.AddRange(atts.Controls);
        }
      }
      else
      {
        var atts = attr as VisualFBAttribute;
        controls.Add(atts.VisualControlType);
      }

      return controls;
    }

    public object PerformDrop(int bRButton, int wndHost)
    {
      var controlsTypes = GetControlsTypes(_fbType);

      if (controlsTypes.Count == 0)
      {
        throw new Exception("У ВФБ не заданно ни одного контрола.");
      }
     
      var controlType = controlsTypes[0];
      // A non-zero value means a right-button drop, which shows a menu listing every type; closing
      // the menu without clicking an item keeps the default at index 0.
      if(bRButton != 0)
      {
        var menu = new ContextMenuStrip();
        foreach (var item in controlsTypes)
        {
          menu.Items.Add(CreateMenuItem(item));
        }
        menu.ItemClicked += (sender, e) =>
        {
          controlType = (Type)e.ClickedItem.Tag;
        };

        bool closed = false;
        menu.Closed += (sender, e) =>
        {
          closed = true;
        };


        var ctrl = Control.FromHandle(new IntPtr(wndHost));
        menu.Show(ctrl, ctrl.PointToClient(Control.MousePosition));
        // Pumps window messages until the menu closes, so the user's choice is known before the
        // method returns.
        while (!closed)
        {
          Application.DoEvents();
        } 
      }

      // Throws InvalidCastException if the chosen type does not implement INetVisualControl.
      var fbControl = (INetVisualControl)Activator.CreateInstance(controlType);
      fbControl.VisualFBRid = _rid;
      return fbControl;
    }

    private ToolStripItem CreateMenuItem(Type type)
    {
      return new ToolStripButton(DisplayNameAttributeHlp.GetName(type))
        {
          Tag = type
        };
    }




    #endregion

    #region IControlChooser Members


    public void SetFBConnection(string szConnectionString, uint dwFlags)
    {
      throw new NotSupportedException();
    }

    #endregion


    public bool IsPinDataChanged(bool bReset)
    {
      throw new NotSupportedException();
    }

    public string get_FunkBlockRID()
    {
      throw new NotSupportedException();
    }

    public object ChooseControl(int bRButton, int wndHost)
    {
      return PerformDrop(bRButton, wndHost);
    }

  }//!class VisualControlChooser
}//!namespace FB.VisualFB
