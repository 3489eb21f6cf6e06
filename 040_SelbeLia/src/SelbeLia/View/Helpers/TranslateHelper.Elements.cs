/*
 * Turns one view-model item instance, and its subtree through recursion, into an `Element`, with
 * `Journal` and `DataTable` subtypes getting their own classes. It first resolves the item's view
 * type. If that type has no translated `Element` yet, the parent mnemo is queued in
 * `DefferedTypes` and null is returned. Otherwise it gathers resources, parameters, layout
 * pseudo-parameters, usage parameters, child elements, complex-parameter groups, events, triggers,
 * methods and permissions. It may then wrap the result in an extra element. Shared state read or
 * written here includes `_elementsToIgnore`, `DefferedTypes`, `Types`, `GeneratorUID` and
 * `typeTranslation`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.DataModel.Themes;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using TranslatorST.Metadata;

namespace SelbeLia.View.Helpers
{
  public partial class TranslateHelper : IDisposable
  {
    private Element TranslateModel(ItemInstance inst, ItemInstance parentMnemo, List<Resource> resources, bool isRootMnemo, BuildOptions options, BaseIDElement parentEl, string changeRole)
    {
      // Ignored instances produce no element, so the caller drops them and all their descendants.
      if (_elementsToIgnore.ContainsKey(inst.Id))
        return null;

      // An instance with no subtype name is treated as a "Window". A non-empty `changeRole` then
      // overrides whatever was found.
      string subTypeName = GetSubTypeName(inst, false) ?? "Window";

      if (!string.IsNullOrEmpty(changeRole))
        subTypeName = changeRole;

      // Being a declaration usage counts only when the instance sits under an object/tag or a
      // controller. This flag later selects which wrapping branch is used.
      bool instIsUsage = inst.ItemType.Is(ViewTypes.ViewDeclarationUsage) && (inst.FindParent(SelbeLiaTypes.ObjectOrTagBase) != null || inst.FindParent(SelbeLiaTypes.Controller) != null);

      Element result;
      if (subTypeName == "Journal")
        result = new Journal(parentEl != null ? parentEl.ID : null);
      else if (subTypeName == "DataTable")
        result = new DataTable(parentEl != null ? parentEl.ID : null);
      else
        result = new Element(parentEl != null ? parentEl.ID : null);

      // `TreeObject` is left unset when no object/tag ancestor exists.
      ItemInstance objectNode = inst.FindParent(SelbeLiaTypes.ObjectOrTagBase);
      if (objectNode != null)
        result.TreeObject = objectNode.DisplayName;
      result.ID = GetUID(inst, null, null, string.Empty);
      result.ShortName = inst.DisplayName;
      result.Name = inst.Id.ToString();
      result.Tag = inst.Id;

      Element type = null;
      ItemInstance typeDest = null;
      // `typeDest` is filled by reference and later supplies `ObjectId`. Screen types are
      // deliberately treated as "no view type", so screens are translated as untyped elements.
      ItemInstance viewType = GetViewType(inst, false, ref typeDest);
      if (viewType != null && viewType.ItemType.Is(ViewTypes.Screen))
        viewType = null;

      if (viewType != null)
      {
        result.TypeID = GetUID(viewType);
        type = GetType(result.TypeID);
        // A missing translated type defers the whole parent mnemo, and only the first time. If
        // `parentMnemo.Id` is already queued, translation continues with `type` left null.
        // `parentMnemo` must be non-null whenever a view type is found.
        if (type == null && !DefferedTypes.ContainsKey(parentMnemo.Id))
        {
          DefferedTypes.Add(parentMnemo.Id, parentMnemo);
          return null;
        }
      }
      // A view usage must have a type. Without one, a warning is logged and the element is
      // skipped.
      if (result.TypeID == null && inst.ItemType.Is(ViewTypes.ViewUsage))
      {
        WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs(string.Format(Properties.Resources.Некорректное_состояние_проекта_отсутствует_тип_элемента, inst.FullName),
          ModelBridgeMessageTypes.Warn, inst.Id));
        return null;
      }
      // `Role` carries the subtype name only for untyped elements; typed ones get their role
      // through `TypeID`.
      if (result.TypeID == null)
        result.Role = subTypeName;

      if (typeDest != null)
      {
        result.ObjectId = typeDest.Id;
        result.ServerTaskId = 0;
      }

      ViewService service = inst.GetService<ViewService>();
      List<Resource> res = new List<Resource>();
      // Resources come from the instance's own "Resources" node. They go both into this element
      // and into the shared `resources` list, which may be null.
      ItemInstance resourceNode = service?.GetNode("Resources");
      if (resourceNode != null)
        foreach (ItemInstance item in resourceNode.OrderedChilds)
        {
          Resource r = TranslateResource(item, result, false);
          if (r != null)
            res.Add(r);
        }

      resources?.AddRange(res);

      ItemInstance typeDecl = null;
      // The second lookup mode finds the usage. It is kept only when it is a declaration usage,
      // and later feeds parameter, event, trigger and method translation.
      ItemInstance usage = GetViewType(inst, true, ref typeDecl);
      if (usage != null && !usage.ItemType.Is(ViewTypes.ViewDeclarationUsage))
        usage = null;

      //чтение параметров
      List<Parameter> pars = new List<Parameter>();
      // Complex parameters and their groups are skipped here because the group loop further down
      // handles them.
      if (service?.ParametersNode != null)
        foreach (ItemInstance parInst in service.ParametersNode.OrderedChilds)
          if (!parInst.ItemType.Is(ViewTypes.ComplexParameter) && !parInst.ItemType.Is(ViewTypes.ComplexParameterGroupUsage) && !parInst.ItemType.Is(ViewTypes.ComplexParametersGroup))
          {
            var par2 = TranslateParameter<Parameter>(inst, usage, parInst, parentMnemo, result, type, parentEl as Element, false, resources);
            if (par2 != null)
              pars.Add(par2);
          }

      //чтение объявлений
      if (service != null && service.DeclarationsNode != null)
        foreach (ItemInstance parInst in service.DeclarationsNode.OrderedChilds)
        {
          var par2 = TranslateParameter<Parameter>(inst, usage, parInst, parentMnemo, result, type, parentEl as Element, false, resources);
          if (par2 != null)
            pars.Add(par2);
        }

      // Layout coordinate kinds become pseudo-parameters: Pixel gives "0" and Relative gives "1".
      // Any other value adds no parameter.
      if (inst.GetPropertyValue<CoordTypes>("Designer.Layout.XType") == CoordTypes.Pixel)
      {
        var par = CreatePseudoParameter("0", "XType", "XType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
      }
      else if (inst.GetPropertyValue<CoordTypes>("Designer.Layout.XType") == CoordTypes.Relative)
      {
        var par = CreatePseudoParameter("1", "XType", "XType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
        if (inst.ItemType.Is(ViewTypes.ViewUsage))
        {
          var panel = inst.Parent.FindParent(new[] { ViewTypes.ViewUsage, ViewTypes.ViewDeclarationUsage }, false);
          // The parameter is already in `pars`, so changing its value here still affects the list.
          // A relative size inside a docked panel is forced back to "0".
          if (panel != null && panel.ItemType.Is(ViewTypes.ViewPanelUsage) && panel.SubTypeName == "Panel.Dock" && par != null) //если зависимый коонтрол в паннели, тверды размер не учитывается
            par.Value = "0";
        }
      }

      // Same Pixel/Relative mapping as XType, applied to the vertical coordinate, including the
      // docked-panel override.
      if (inst.GetPropertyValue<CoordTypes>("Designer.Layout.YType") == CoordTypes.Pixel)
      {
        var par = CreatePseudoParameter("0", "YType", "YType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
      }
      else if (inst.GetPropertyValue<CoordTypes>("Designer.Layout.YType") == CoordTypes.Relative)
      {
        var par = CreatePseudoParameter("1", "YType", "YType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
        if (inst.ItemType.Is(ViewTypes.ViewUsage))
        {
          var panel = inst.Parent.FindParent(new[] { ViewTypes.ViewUsage, ViewTypes.ViewDeclarationUsage }, false);
          if (panel != null && panel.ItemType.Is(ViewTypes.ViewPanelUsage) && panel.SubTypeName == "Panel.Dock" && par != null) //если зависимый коонтрол в паннели, тверды размер не учитывается
            par.Value = "0";
        }
      }

      // Only the root mnemo forwards its designer proportion type, as the enum's integer value.
      // For example, a member with underlying value 2 becomes "2". A non-root "Frame" always gets
      // "0".
      if (isRootMnemo)
      {
        int t = (int)inst.GetPropertyValue<ProportionTypes>("Designer.Layout.ProportionType");
        var par = CreatePseudoParameter(t.ToString(), "ProportionType", "ProportionType", type, parentEl, "ProportionType");
        if (par != null)
          pars.Add(par);
      }
      else if (subTypeName == "Frame")
      {
        var par = CreatePseudoParameter("0", "ProportionType", "ProportionType", type, parentEl, "ProportionType");
        if (par != null)
          pars.Add(par);
      }

      // Width and height kinds follow the same "0"/"1" mapping and docked-panel override as XType
      // and YType.
      var wT = inst.GetPropertyValue<CoordTypes>("Designer.Layout.WidthType");
      if (wT == CoordTypes.Pixel)
      {
        var par = CreatePseudoParameter("0", "WidthType", "WidthType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
      }
      else if (wT == CoordTypes.Relative)
      {
        var par = CreatePseudoParameter("1", "WidthType", "WidthType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
        if (inst.ItemType.Is(ViewTypes.ViewUsage))
        {
          var panel = inst.Parent.FindParent(new[] { ViewTypes.ViewUsage, ViewTypes.ViewDeclarationUsage }, false);
          if (panel != null && panel.ItemType.Is(ViewTypes.ViewPanelUsage) && panel.SubTypeName == "Panel.Dock" && par != null) //если зависимый коонтрол в паннели, тверды размер не учитывается
            par.Value = "0";
        }
      }

      var hT = inst.GetPropertyValue<CoordTypes>("Designer.Layout.HeightType");
      if (hT == CoordTypes.Pixel)
      {
        var par = CreatePseudoParameter("0", "HeightType", "HeightType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
      }
      else if (hT == CoordTypes.Relative)
      {
        var par = CreatePseudoParameter("1", "HeightType", "HeightType", type, parentEl, "SizeType");
        if (par != null)
          pars.Add(par);
        if (inst.ItemType.Is(ViewTypes.ViewUsage))
        {
          var panel = inst.Parent.FindParent(new[] { ViewTypes.ViewUsage, ViewTypes.ViewDeclarationUsage }, false);
          if (panel != null && panel.ItemType.Is(ViewTypes.ViewPanelUsage) && panel.SubTypeName == "Panel.Dock" && par != null) //если зависимый коонтрол в паннели, тверды размер не учитывается
            par.Value = "0";
        }
      }

      // Parameters declared on the usage are added only if no parameter with the same
      // transliterated name exists yet. Each one gets a fresh ID from the counter.
      if (usage != null && typeDest != null)
      {
        var pNode = usage.GetService<ViewService>()?.ParametersNode?.OrderedChilds;
        if (pNode != null)
          foreach (var p in pNode)
          {
            if (p.ItemType.Is(ViewTypes.ViewParam) || p.ItemType.Is(ViewTypes.ViewUsageParam))
            {
              var name = Translite(p.DisplayName);
              if (!pars.Any(c => c.Name == name))
              {
                var par2 = TranslateParameter<Parameter>(inst, null, p, parentMnemo, result, type, parentEl as Element, false, resources);
                if (par2 != null)
                {
                  // Post-decrement assigns the current counter and then lowers it. For example,
                  // with `GeneratorUID` at 100, this parameter gets 100 and the next gets 99.
                  par2.ID.ItemID = GeneratorUID--;
                  pars.Add(par2);
                }
              }
            }
          }
      }

      //чтение вложеннных элементов
      List<Element> childs = new List<Element>();

      // This is re-resolved from `TypeID` and is null for untyped elements; it gates child
      // translation and event pruning.
      var typ = GetType(result.TypeID);
      bool trChilds = true;
      // During type translation, the instance's `TranslateChilds` property decides whether
      // children are translated at all.
      if (typeTranslation)
        trChilds = inst.GetPropertyValue<bool>(ViewProperties.TranslateChilds);
      // Children are translated for untyped elements, or for panel usages. An untyped
      // "Panel.TabControl" gets no children from this loop.
      if (trChilds && (typ == null || inst.ItemType.Is(ViewTypes.ViewPanelUsage)))
      {
        if (typ != null || subTypeName != "Panel.TabControl")
        {
          if (service != null && service.ElementsNode != null)
          {
            {
              foreach (ItemInstance el in service.ElementsNode.OrderedChilds)
              {
                // Only children that expose a `ViewService` are translated.
                var service1 = el.GetService<ViewService>();
                if (service1 != null)
                {
                  // Recursion keeps the same parent mnemo and resource list. It passes this
                  // element as the parent and clears both the root flag and the role override.
                  Element ch = TranslateModel(el, parentMnemo, resources, false, options, result, null);
                  if (ch != null)
                    childs.Add(ch);
                  // This stops as soon as the current instance's id is found in `DefferedTypes`,
                  // so an unfinished tree is not returned.
                  if (DefferedTypes.ContainsKey(inst.Id))
                    return null;
                }
              }
            }
          }
        }
      }

      if (service != null && service.ParametersNode != null)
        foreach (var item in service.ParametersNode.OrderedChilds.Where(c => c.ItemType.Is(ViewTypes.ComplexParameterGroupUsage)))
        {
          bool createGroup = true;
          // Row and column definition groups, matched case-insensitively, are flattened into this
          // element's parameters. Other groups become child elements.
          if (item.RefName.ToUpper() == "ROWS" || item.RefName.ToUpper() == "ROWDEFINITIONS" || item.RefName.ToUpper() == "COLUMNS" || item.RefName.ToUpper() == "COLUMNDEFINITIONS")
            createGroup = false;
          foreach (var g in item.OrderedChilds)
            if (g.ItemType.Is(ViewTypes.ComplexParameter))
            {
              var groupParameters = new List<Parameter>();
              foreach (var s in g.OrderedChilds)
              {
                // Group members are translated without usage, type or parent element context.
                var prm = TranslateParameter<Parameter>(inst, null, s, parentMnemo, result, null, null, false, resources);
                if (prm != null)
                  groupParameters.Add(prm);
              }
              if (createGroup)
              {
                // Each complex parameter in a group becomes a synthetic child. Its role comes from
                // the parameter's subtype name, its collections are empty, and its parameters are
                // the translated members.
                var element = new Element(result.ID) { Role = GetSubTypeName(g, true), ShortName = g.Id.ToString(), Name = g.Id.ToString(), ID = GetUID(g), Tag = g.Id };
                element.Resources = new Resource[0];
                element.Elements = new Element[0];
                element.Events = new Event[0];
                element.Triggers = new Trigger[0];
                element.Parameters = groupParameters.ToArray();
                childs.Add(element);
              }
              else
                pars.AddRange(groupParameters);
            }
        }

      // Arrays are assigned only when non-empty, leaving defaults otherwise. This runs after the
      // group loop, so flattened row/column parameters are included.
      if (childs.Count > 0)
        result.Elements = childs.ToArray();
      if (pars.Count > 0)
        result.Parameters = pars.ToArray();

      //события
      List<Event> events = new List<Event>();
      if (service != null && service.EventsNode != null)
        foreach (var evInst in service.EventsNode.OrderedChilds)
        {
          // `typeDest` is passed so events can be tied to the resolved destination object.
          var ev = TranslateEvent(inst, evInst, usage, parentMnemo, result, typeDest);
          if (ev != null)
            events.Add(ev);
        }

      //триггеры
      List<Trigger> triggers = new List<Trigger>();
      if (service != null)
      {
        var tNode = service.GetNode("Triggers");
        if (tNode != null)
          foreach (var trInst in tNode.OrderedChilds)
            triggers.Add(TranslateTrigger(trInst, usage, result, parentMnemo));
      }

      //методы
      List<Method> methods = new List<Method>();
      if (service != null)
      {
        var mNode = service.GetNode("Methods");
        if (mNode != null)
          foreach (var mtInst in mNode.OrderedChilds)
            methods.Add(TranslateMethod(usage, mtInst, parentMnemo, result, type, parentEl as Element, resources));
      }

      //прав
      List<Permission> permissions = new List<Permission>();
      if (service != null)
      {
        var mNode = service.GetNode("Permissions");
        if (mNode != null)
          foreach (var mtInst in mNode.OrderedChilds)
            permissions.Add(TranslatePermission(mtInst, result));
      }

      //удаление сообытий из инстанса, которые определены в типе
      if (typ != null)
        RemoveTypeEvents(typ, events);
      if (triggers.Count > 0)
        result.Triggers = triggers.ToArray();
      if (events.Count > 0)
        result.Events = events.ToArray();
      if (res.Count > 0)
        result.Resources = res.ToArray();
      if (methods.Count > 0)
        result.Methods = methods.ToArray();
      if (permissions.Count > 0)
        result.Permissions = permissions.ToArray();
      // The cast holds because `result` was created as `Journal` or `DataTable` exactly when
      // `subTypeName` matched, and `subTypeName` has not changed since.
      if (subTypeName == "Journal" || subTypeName == "DataTable")
        TranslateJournal((Journal)result, inst, parentMnemo, resources, options);
      // When wrapping applies outside type translation, the wrapper takes over the original ID and
      // `result` gets a fresh UID. The wrapper's role, names and tag derive from the original
      // `ItemID`; for example, `ItemID` 42 gives "Wrap42".
      if (MustBeWrapped(subTypeName, isRootMnemo, instIsUsage) && !typeTranslation)
      {
        Element res2 = new Element(null);
        res2.ID = result.ID;
        res2.TreeObject = result.TreeObject;
        res2.Role = "Wrap" + res2.ID.ItemID.ToString();
        res2.ShortName = res2.Role;
        res2.Name = res2.Role;
        res2.Tag = res2.ID.ItemID;

        //рамки и панели могут содержать карты и т.д.
        //их невстраивание оформлет их как mnemos
        UID uid = GetUID(null, null, null, string.Empty);
        result.ID = uid;
        result.Name = uid.ItemID.ToString();

        // For non-usages, `result` is registered as a type under the new UID if not already
        // present. The wrapper holds window parameters and a single mnemo element whose `TypeID`
        // points at that type.
        if (!instIsUsage) //если usage то не надо
        {
          if (result.Parameters != null)
            res2.Parameters = result.Parameters.Where(c => Parameter.IsWindowParameter(c.Role)).ToArray(); //копируем на обертку некоторые параметры

          Element def = GetType(uid);
          if (def == null)
            this.Types.Add(uid, result); //все создается как тип ( для совместимости с представлением)

          Element mnemo;
          if (subTypeName == "Journal")
            mnemo = new Journal(res2.ID);
          else if (subTypeName == "DataTable")
            mnemo = new DataTable(res2.ID);
          else
            mnemo = new Element(res2.ID);
          // The mnemo needs its own fresh UID, distinct from both the wrapper ID and the
          // registered type UID.
          UID id3 = GetUID(null, null, null, string.Empty);
          mnemo.ID = id3;
          mnemo.ShortName = id3.ItemID.ToString();
          mnemo.Name = mnemo.ShortName;
          mnemo.TypeID = uid;

          res2.Elements = new Element[] { mnemo };
        }
        else
        {
          // For usages, the wrapper gets the type's parameters and holds `result` directly,
          // re-parented to the wrapper's ID.
          var type2 = GetType(result.TypeID);
          if (type2 != null)
            CopyParameters(type2, res2); //копироует параметры є типа usage на обертку
          result.Parent = res2.ID;
          res2.Elements = new Element[] { result };
        }
        // Callers receive the wrapper in place of the element whenever wrapping happened.
        return res2;
      }
      return result;
    }
  }
}
