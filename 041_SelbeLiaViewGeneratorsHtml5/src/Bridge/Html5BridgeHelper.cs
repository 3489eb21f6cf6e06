using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Charts;
using BelvaLia.Interpreters.Core.Elements.Events;
using SelbeLia.View.Model.DataModel;
using TranslatorST.Metadata;
using System;
using System.Linq;
using Action = SelbeLia.View.Model.DataModel.Action;
using Element = SelbeLia.View.Model.DataModel.Element;

namespace SelbeLia.View.Generators.Html5.Bridge
{
 public class Html5BridgeHelper
 {
  #region methods
  /// <summary>
  /// Возвращает родительский элемент из модели.
  /// </summary>
  /// <param name="root">Корневой элемент.</param>
  /// <param name="id">Идентификатор ребенка.</param>
  /// <returns>Родительский элемент (или null).</returns>
  internal static BaseIDElement GetParent(Element root, UID id)
  {
   // Matching is done on ItemID alone, so objects that share an ItemID resolve to the first owner
   // found.
   if (root is null) return null;

   if (root.Parameters != null)
   {
    foreach (Parameter prm in root.Parameters)
    {
     if (id.ItemID.Equals(prm.ID.ItemID))
     {
      return root;
     }
    }
   }

   if (root.Events != null)
   {
    foreach (Event evt in root.Events)
    {
     if (id.ItemID.Equals(evt.ID.ItemID))
     {
      return root;
     }
    }
   }

   if (root.Resources != null)
   {
    foreach (Resource res in root.Resources)
    {
     if (id.ItemID.Equals(res.ID.ItemID))
     {
      return root;
     }
    }
   }

   if (root.Elements != null)
   {
    foreach (Element element in root.Elements)
    {
     if (id.ItemID.Equals(element.ID.ItemID))
     {
      return root;
     }
     else
     {
      BaseIDElement res = GetParent(element, id);
      if (res != null)
       return res;
     }
    }
   }
   return null;
  }

  /// <summary>
  /// Возвращает родительский элемент из модели.
  /// </summary>
  /// <param name="root">Корневой элемент.</param>
  /// <param name="id">Идентификатор ребенка.</param>
  /// <returns>Родительский элемент (или null).</returns>
  internal static BaseIDElement GetParent(Root root, UID id)
  {
   BaseIDElement result = null;
   foreach (Element element in root.Mnemoschemes)
   {
    result = GetParent(element, id);
    if (result != null) break;
   }
   return result;
  }

  /// <summary>
  /// Поиск элементов в модели.
  /// </summary>
  /// <param name="root">Корневой элемент.</param>
  /// <param name="id">Идентификатор искомого элемента.</param>
  /// <returns>Указатель на элемент (или null, если элемент не найден).</returns>
  internal static BaseIDElement GetElement(Element root, UID id)
  {
    // Unlike GetParent, this compares whole UIDs and does not check for null collections, so an
    // element whose Parameters, Events, Resources or Elements are null throws here.
    foreach (Parameter prm in root.Parameters)
    {
     if (id.Equals(prm.ID))
     {
      return prm;
     }
    }

    foreach (Event evt in root.Events)
    {
     if (id.Equals(evt.ID))
     {
      return evt;
     }
    }
    foreach (Resource res in root.Resources)
    {
     if (id.Equals(res.ID))
     {
      return res;
     }
    }
    foreach (Element element in root.Elements)
    {
     if (id.Equals(element.ID))
     {
      return element;
     }
     else
     {
      BaseIDElement res = GetElement(element, id);
      if (res != null)
       return res;
     }
    }
   return null;
  }

  /// <summary>
  /// Поиск элементов в модели.
  /// </summary>
  /// <param name="root">корневой элемент.</param>
  /// <param name="id">Идентификатор искомого элемента.</param>
  /// <returns>Указатель на элемент (или null, если элемент не найден).</returns>
  internal static BaseIDElement GetElement(Root root, UID id)
  {
   BaseIDElement result = null;
   foreach (Element element in root.Mnemoschemes)
   {
    result = GetElement(element, id);
    if (result != null) break;
   }
   return result;
  }

  /// <summary>
  /// Возвращает тип, на основании которого создавался объект.
  /// </summary>
  /// <param name="root">Корневой элемент.</param>
  /// <param name="typeId">Идентификатор типа.</param>
  /// <returns>Указатель на элемент (или null, если элемент не найден).</returns>
  internal static Element GetParentType(Root root, UID typeId)
  {
   // Only the top-level Types list is searched; types nested inside it are not found.
   foreach (Element element in root.Types)
   {
    if (typeId.Equals(element.ID))
    {
     return element;
    }
   }
   return null;
  }

  /// <summary>
  /// Возвращает параметр с указанным именем.
  /// </summary>
  /// <param name="parameters">Параметры.</param>
  /// <param name="name">Имя нужного параметра.</param>
  /// <returns>Параметр, или null, если параметр с указанным именем отсутствует.</returns>
  internal static Parameter GetParameterByName(Parameter[] parameters, string name)
  {
   foreach (Parameter prm in parameters)
   {
    // Role names are compared without regard to case; a null name throws.
    if (name.Equals(prm.Role, StringComparison.InvariantCultureIgnoreCase))
    {
     return prm;
    }
   }
   return null;
  }

  /// <summary>
  /// Lists the element kinds that may not contain child elements; every other kind may.
  /// </summary>
  internal static bool CanHaveChild(IElement target)
  {
   if (target is RadioButtonElement
    || target is CheckBoxElement
    || target is TextBoxElement
    || target is ProgressBarElement
    || target is SliderElement
    || target is NumericUpDownElement
    || target is ComboBoxElement
    || target is TabControlElement
    || target is TrendElement
   )
   {
    return false;
   }
   return true;
  }
  /// <summary>
  /// Получить окно, в котором находится указанный элемент.
  /// </summary>
  /// <param name="el">Элемент, который нужно проверить.</param>
  /// <returns>Окно, в котором находится указанный элемент.</returns>
  internal static IRenderable GetElementContext(IRenderable el)
  {
   IRenderable ctx = el.Parent is null ? el : el.Parent;

   while (ctx != null)
   {
    if (ctx.Parent == null)
    {
     return ctx;
    }
    ctx = ctx.Parent;
   }

   return ctx;
  }
  /// <summary>
  /// Keeps the text after the last dot, so "a.b.c" gives "c"; input that is empty or only dots
  /// makes Last throw.
  /// </summary>
  internal static String GetShortResourceId(String fullId)
  {
   string[] ids = fullId.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
   return ids.Last();
  }
  #endregion
 }
}
