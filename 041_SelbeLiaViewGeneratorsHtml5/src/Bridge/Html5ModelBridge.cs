/*
 * Turns each model mnemoscheme into an interpreter element, then builds its event actions,
 * triggers and parameter connections, in that order. For each scheme, resources are gathered
 * through ProcessResource handlers. ElementsProcessor.Process builds the element and fills
 * per-scheme event and connection maps, which this class then drains. Failures of single actions
 * or connections are caught and reported through Message and ExceptionOccurred, so one bad item
 * does not stop the rest. ProcessRootNode separately copies project-wide settings and root
 * resources into a RootNode.
 */
using SelbeLia.View.Generators.Html5.Bridge.Processors;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using Action = SelbeLia.View.Model.DataModel.Action;
using Element = SelbeLia.View.Model.DataModel.Element;

namespace SelbeLia.View.Generators.Html5.Bridge
{
 public class Html5ModelBridge
 {
  #region events
  /// <summary>
  /// Наступает при возникновении сообщения интепретации мнемосхем.
  /// </summary>
  public event EventHandler<ModelBridgeMessageEventArgs> Message;
  /// <summary>
  /// Наступает при необходимости обработать ресурсы (файлы)
  /// </summary>
  public event EventHandler<ModelBridgeResourceEventArgs> ProcessResource;
  /// <summary>
  /// Наступает при возникновении исключительной ситуации при обработке мнемосхемы.
  /// </summary>
  public event EventHandler<ModelBridgeExceptionEventArgs> ExceptionOccurred;
  #endregion

  #region methods
  /// <summary>
  /// Выполняет обработку мнемосхем.
  /// </summary>
  /// <param name="elements">Мнемосхемы для обработки.</param>
  /// <param name="rootResources">Ссылки к файлам, связанным с мнемосхемами.</param>
  public IList<IElement> Process(Root root, Element[] elements, IDictionary<string, Tuple<string, Size>> rootResources, ProcessingContext ctx)
  {
   // One entry is added per input scheme, in input order, even when some of its actions or
   // connections failed.
   List<IElement> result = new List<IElement>();
   foreach (Element element in elements)
   {
    // These maps are created fresh for each scheme, so resources, events and connections never
    // carry over between schemes. Events and connections start empty, so only what
    // ElementsProcessor adds to them is processed below.
    Dictionary<string, Tuple<string, Size>> resourceFiles = new Dictionary<string, Tuple<string, Size>>();
    Dictionary<IEvent, IList<Action>> events = new Dictionary<IEvent, IList<Action>>();
    Dictionary<IRenderable, List<Tuple<Parameter, Connection>>> connections = new Dictionary<IRenderable, List<Tuple<Parameter, Connection>>>();
    // Resources are gathered before the element is built so that the processor receives the
    // finished map. The same dictionary object is then attached to the element.
    CollectResource(element, resourceFiles);
    IElement el = ElementsProcessor.Process(element, root, events, resourceFiles, rootResources, connections, this, ctx);
    el.Resources = resourceFiles;
    if (el is WindowElement wnd)
    {
     var startWindowId = root.StartMnemoscheme;
     // A missing start mnemoscheme is reported once for every window element, and processing
     // continues without marking any window as default.
     if (startWindowId is null)
     {
      OnMessage(string.Format(Resources.Html5ModelBridge_Process_Стартовое_окно_не_обнаружено), ModelBridgeMessageTypes.Error, element.Tag);
     }
     // Windows are matched by ItemID only. For example, a scheme whose ID has the same ItemID as
     // StartMnemoscheme becomes the default window.
     if (startWindowId != null && element.ID.ItemID == startWindowId.ItemID)
     {
      wnd.IsDefault = true;
      // The flag is set on the object and is also recorded in ChangedProperties as a BOOL entry.
      wnd.ChangedProperties.Add(nameof(WindowElement.IsDefault), true, 3L, "BOOL");
     }
     // For example, ShortName "Main" and ProjectName "Plant" give the title "Main | Plant".
     wnd.Title = $"{element.ShortName} | {root.ProjectName}";
    }

    #region process events
    // Actions are built only after the whole element tree exists, because the finished element is
    // passed to ActionsProcessor.
    foreach (IEvent evt in events.Keys)
    {
     foreach (Action action in events[evt])
     {
      try
      {
       global::BelvaLia.Interpreters.Core.Elements.Actions.IAction act = ActionsProcessor.Process(action, el, root, el.ServerVariables, this, evt, ctx);
       // The model action ID is registered before the null check. An unrecognized action is
       // therefore still recorded, with a null value.
       ctx.Elements.Add(action.ID, act);
       if (act != null)
       {
        // The action takes the parent of the event's owner, not the event itself.
        act.Parent = evt.Parent;
        evt.Actions.Add(act);                
       }
      }
      catch (ConnectionNotSupportedException notSupported)
      {
       // An unsupported connection only produces an Error message. Any other exception below also
       // raises ExceptionOccurred. In both cases the loop moves on to the next action.
       OnMessage(string.Format(Resources.Html5ModelBridge_Process_Ошибка_добавления_действия__0___1______2_, action.Tag, action.GetType().Name, notSupported.Message), ModelBridgeMessageTypes.Error, action.Tag);
      }
      catch (Exception ex)
      {
       OnMessage(string.Format(Resources.Html5ModelBridge_Process_Ошибка_добавления_действия__0___1______2_, action.Tag, action.GetType().Name, ex.Message), ModelBridgeMessageTypes.Error, action.Tag);
       OnExceptionOccurred(ex);
      }
     }
    }
    #region Workaround for update connections when callprogram action raises 
    // Triggers are processed after all actions and before connections.
    TriggerProcessor.ProcessElementTriggers(element, root, el.ServerVariables, this, ctx);
    #endregion
    #endregion

    #region process connections
    // Keys are stored as IRenderable and cast to IConnectionHolder by the foreach. Every key must
    // implement that interface, or the loop throws InvalidCastException.
    foreach (IConnectionHolder holder in connections.Keys)
    {
     // The holder is cast back to IRenderable because the dictionary is keyed by that type.
     foreach (Tuple<Parameter, Connection> tpl in connections[(IRenderable)holder])
     {
      if (tpl.Item2.Target == null)
       continue; //игнорировать подключения без источника/целей.

      try
      {
       ConnectionsProcessor.Process(holder, tpl.Item1, tpl.Item2, el.ServerVariables, ctx, ConnectionSourceType.Scheme);
      }
      catch (ConnectionNotSupportedException ex)
      {
       OnMessage(ex.Message, ModelBridgeMessageTypes.Error, tpl.Item2.Tag);
      }
      catch (Exception ex)
      {
       // Unexpected connection failures are logged only at Debug level, unlike action failures.
       // They are also raised through ExceptionOccurred.
       OnMessage(Resources.Html5ModelBridge_Process_Неизвестный_тип_действия_связи__Связь_будет_проигнорирована, ModelBridgeMessageTypes.Debug, tpl.Item2.Tag);
       OnExceptionOccurred(ex);
      }
     }
    }
    #endregion
    result.Add(el);
   }
   return result;
  }

  /// <summary>
  /// Обработка свойств корневого элемента
  /// </summary>
  public void ProcessRootNode(RootNode rootNode, Root root)
  {
   // Each setting becomes a named global parameter. Some carry an explicit STType, while
   // ProjectName, RedundancyIP, WebPort, OfflineMode and MainIP leave it unset.
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "DialogHeaderSize",
    ComplexValue = new ComplexValue()
    {
     Value = root.DialogHeaderSize,
     STType = "LREAL"
    }
   }
   );
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "ProjectName",
    ComplexValue = new ComplexValue()
    {
     Value = root.ProjectName
    }
   });
   // The comma-separated list becomes an array, for example "a,b" gives ["a","b"]. A null value
   // stays null through the ?. operator.
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "RedundancyIP",
    ComplexValue = new ComplexValue()
    {
     Value = root.RedundancyIP?.Split(',')
    }
   });
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "WebPort",
    ComplexValue = new ComplexValue()
    {
     Value = root.WebPort
    }
   });
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "OfflineMode",
    ComplexValue = new ComplexValue()
    {
     Value = root.OfflineMode
    }
   });
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "MainIP",
    ComplexValue = new ComplexValue()
    {
     Value = root.MainIP?.Split(',')
    }
   });
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "DialogFontSize",
    ComplexValue = new ComplexValue()
    {
     Value = root.DialogFontSize,
     STType = "LREAL"
    }
   });
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "DialogFontName",
    ComplexValue = new ComplexValue()
    {
     Value = root.DialogFontName,
     STType = "STRING"
    }
   });
   // RequestServerPrefix is published both as a global parameter and, further down, as a RootNode
   // property.
   rootNode.GlobalParameters.Add(new ComplexParameter()
   {
    Role = "RequestServerPrefix",
    ComplexValue = new ComplexValue()
    {
     Value = root.RequestServerPrefix,
     STType = "STRING"
    }
   });

   rootNode.DisableScale = new ComplexValue()
   {
    Value = root.DisableScale,
    STType = "BOOL"
   };
   rootNode.PageAdaptation = new ComplexValue()
   {
    Value = root.PageAdaptation,
    STType = "BOOL"
   };
   rootNode.UpdateInterval = new ComplexValue()
   {
    Value = root.UpdateInterval,
    STType = "INT"
   };
   rootNode.FlashInterval = new ComplexValue()
   {
    Value = root.FlashInterval,
    STType = "INT"
   };
   rootNode.FullScreenMode = new ComplexValue()
   {
    Value = root.FullScreenMode,
    STType = "INT"
   };
   rootNode.RequestServerPrefix = new ComplexValue()
   {
    Value = root.RequestServerPrefix,
    STType = "STRING"
   };
   rootNode.BrowserLog = new ComplexValue()
   {
    Value = root.BrowserLog,
    STType = "BOOL"
   };
   rootNode.Language = new ComplexValue()
   {
    Value = root.Language,
    STType = "STRING"
   };
   // The start screen is stored as the string form of its UID produced by BridgeConverter.
   rootNode.StartScreen = new ComplexValue()
   {
    Value = BridgeConverter.ConvertUID(root.StartScreen),
    STType = "STRING"
   };
   // Permissions and groups are only replaced when the model has them, so RootNode keeps its own
   // values otherwise.
   if (root.Permissions != null)
   {
    rootNode.Permissions = root.Permissions;
   }
   if (root.Groups != null)
   {
    rootNode.Groups = root.Groups;
   }

   if (root.Resources != null)
   {
    foreach (Resource res in root.Resources)
    {
     ModelBridgeResourceEventArgs args = new ModelBridgeResourceEventArgs(res);
     OnProcessResource(args);
     // A resource is kept only if a handler marked it processed. If a name repeats, the first
     // entry wins.
     if (args.IsProcessed && !rootNode.Resources.ContainsKey(res.Name))
     {
      rootNode.Resources.Add(res.Name, new Tuple<string, Size>(args.RelativePath, res.OriginalSize));
     }
    }
   }
  }

  #region Handle event
  /// <summary>
  /// Осуществляет вызов события Message
  /// </summary>
  /// <param name="message">Текст сообщения.</param>
  /// <param name="type">Тип сообщения.</param>
  /// <param name="id">Объект, с которым связано сообщение (например мнемосхема).</param>
  public void OnMessage(string message, ModelBridgeMessageTypes type, long id)
  {
   OnMessage(new ModelBridgeMessageEventArgs(message, type, id));
  }

  /// <summary>
  /// Осуществляет вызов события Message
  /// </summary>
  /// <param name="e">Аргументы события.</param>
  public void OnMessage(ModelBridgeMessageEventArgs e)
  {
   // With no subscribers, the message is silently dropped.
   Message?.Invoke(this, e);
  }

  /// <summary>
  /// Осуществляет вызов события ProcessResource.
  /// </summary>
  /// <param name="e">Аргументы события.</param>
  public void OnProcessResource(ModelBridgeResourceEventArgs e)
  {
   // With no subscribers, IsProcessed keeps its default false, so no resource is collected.
   ProcessResource?.Invoke(this, e);
  }

  /// <summary>
  /// Осуществляет вызов события ExceptionOccurred.
  /// </summary>
  /// <param name="ex">Исключение.</param>
  public void OnExceptionOccurred(Exception ex)
  {
   ExceptionOccurred?.Invoke(this, new ModelBridgeExceptionEventArgs(ex));
  }
  #endregion
  #endregion

  #region private
  /// <summary>
  /// Walks the element tree depth-first, adding a parent's resources before its children's. A name
  /// already present anywhere in the subtree is skipped, so the first occurrence wins.
  /// </summary>
  private void CollectResource(Element element, Dictionary<string, Tuple<string, Size>> resourceFiles)
  {
   if (element.Resources != null)
   {
    foreach (Resource res in element.Resources)
    {
     ModelBridgeResourceEventArgs args = new ModelBridgeResourceEventArgs(res);
     OnProcessResource(args);
     if (args.IsProcessed && !resourceFiles.ContainsKey(res.Name))
     {
      resourceFiles.Add(res.Name, new Tuple<string, Size>(args.RelativePath, res.OriginalSize));
     }
    }
   }
   if (element.Elements != null)
   {
    foreach (Element elm in element.Elements)
    {
     CollectResource(elm, resourceFiles);
    }
   }
  }
  #endregion
 }
}
