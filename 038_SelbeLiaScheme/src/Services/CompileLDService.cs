/*
 * Turns a ladder diagram program into Structured Text. TranslateALGText clears the collected
 * declarations and calls TranslatePowerLines, which walks each rung's elements in order;
 * TranslateLdElement turns each contact, coil, branch or block call into ST. Two instance fields
 * carry state between these calls: _text holds the boolean expression for the power flowing at the
 * current point of the rung, and _elText collects the statements emitted for the rung so far. Edge
 * contacts and coils register trigger instances in TriggersDeclarations, and block calls add BOOL
 * temporaries to AddedDeclarations, so both collections are cleared before each pass. A Terminator
 * element stops the rest of its rung or branch path.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using SelbeLia.Resources.Localization;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Properties;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;
using System.ComponentModel;
using System.Linq;

namespace SelbeLia.Scheme.Services
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Registered with CompileLDServiceConfig and hidden from browsing; it overrides the base
    /// compile hooks TranslateALGText and TranslateEnParameter for ladder programs.
    /// </summary>
    [DisplayName("Сервис компиляции программы LD")]
    [Description("Сервис компиляции программы LD")]
    [Browsable(false)]
    [ServiceDefinition(typeof (CompileLDServiceConfig))]
    public class CompileLDService : CompilePOUService
    {
        #region Convertion
        /// <summary>
        /// Placeholder name returned for elements without a linked variable; the edge cases replace
        /// it with an empty string before building trigger names.
        /// </summary>
        private const string NotConnectedText = "[не привязан]";
        /// <summary>
        /// Counts block calls met during one TranslatePowerLines pass; it is reset there and
        /// compared with MaxPOUCount after all rungs.
        /// </summary>
        private int pouCount;

        /// <summary>
        /// Returns the first item reached through the Reference link, or null when the element or
        /// the link is missing.
        /// </summary>
        private static ItemInstance GetRef(ItemInstance inst)
        {
            return inst?.FollowLink(CommonLinks.Reference).FirstOrDefault();
        }

        /// <summary>
        /// Builds the ST name for a referenced variable. A variable outside any block usage gives
        /// its full parameter name; a parameter of a function usage maps to the temporary that
        /// holds it; a parameter of a function block usage is qualified by the instance name, e.g.
        /// instance TON1 and parameter Q give TON1.Q; other usages are qualified by the full type
        /// name. A null input or a missing usage service yields the placeholder.
        /// </summary>
        private static string GetRefName(ItemInstance inst, ErrorCollection errors)
        {
            if (inst == null)
                return  NotConnectedText;
            var POUUsage = inst.FindParent(SchemeTypes.POUUsage, false);
            string refName;
            if (POUUsage == null)
            {
                refName = CompilePOUHlp.GetFullParameterName(inst, errors, inst).ToST();
            }
            else
            {
                var POUServ = POUUsage.GetService<POUUsageService>();
                if (POUServ == null)
                    return NotConnectedText;
                if (POUServ.IsFunction(false))
                {
                    refName = CompilePOUHlp.GetTempVarName(POUUsage, inst);
                }
                else
                {
                    if (POUServ.IsFB())
                    {
                        refName = POUServ.POUDeclaration.UngroupedName.ToST() + "." +
                                  CompilePOUHlp.GetFullParameterName(inst, errors, inst).ToST();
                    }
                    else
                    {
                        refName = CompilePOUHlp.GetFullTypeName(POUServ.POUType, null, false) + "." +
                                  CompilePOUHlp.GetFullParameterName(inst, errors, inst).ToST();
                    }
                }
            }
            return refName.ToST();
        }

        /// <summary>
        /// Boolean power-flow expression at the current point of the rung; empty means the left
        /// rail, which coils and EN inputs read as true.
        /// </summary>
        private string _text ="";
        /// <summary>
        /// ST statements already emitted for the current rung, in element order; trigger calls and
        /// assignments go here while _text carries the expression onward.
        /// </summary>
        private string _elText = "";
        /// <summary>
        /// Translates one element by reading and updating _text and _elText; returns false only for
        /// a Terminator, so callers stop walking that rung or branch path.
        /// </summary>
        private bool TranslateLdElement(ItemInstance el)
        {
            string trigName;
            string cmt = "(*#" + el.DisplayName + "#*)";

            cmt = "";
            // Contacts join in series: each one is ANDed onto the expression, with its variable
            // converted to BOOL.
            if (el.ItemType.Is(SchemeTypes.Contact))
            {
                var contType = el.GetPropertyValue<ContactType>("SelbeLia.Program.ContactType");
                ItemInstance refer = GetRef(el);
                string refName = GetRefName(refer, Errors);
                if (_text != "")
                    _text += " & ";
                _text += cmt;
                switch (contType)
                {
                    case ContactType.None:
                        _text += ConvertType(refer, "BOOL", refName, true);
                        break;
                    case ContactType.Inverse:
                        _text += " not ";
                        _text += ConvertType(refer, "BOOL", refName, true);
                        break;
                    case ContactType.Falling:
                        if (refName == NotConnectedText)
                            refName = "";
                        // An edge contact wraps the whole series expression so far, not only its
                        // own variable, in a trigger call. Dots are replaced so the name is an
                        // identifier, and the element id keeps it distinct; e.g. with _text a and
                        // a falling contact on b with id 7, b_F_TRIG7(clk:=a & b); is emitted and
                        // _text becomes b_F_TRIG7.Q.
                        trigName = refName.Replace('.', '_') + "_F_TRIG" + el.Id;
                        if (!TriggersDeclarations.ContainsKey(trigName))
                            TriggersDeclarations.Add(trigName, "F_TRIG");
                        _text += ConvertType(refer, "BOOL", refName, true);
                        // When no expression could be built, an error naming the element and its
                        // id is reported and no trigger call is emitted.
                        if (string.IsNullOrEmpty(_text))
                        {
                            Errors.AddError(string.Format(Resources.CompileLDService_TranslateLdElement_,el.DisplayName,el.Id), ItemInstance,
                                MessageType.Error, "SelbeLia.Program.POUType");
                            break;
                        }
                        _text = trigName + "(clk:=" + _text + ")";
                        _elText += _text + ";\r\n";
                        _text = trigName + ".Q";
                        break;
                    case ContactType.Rising:
                        if (refName == NotConnectedText)
                            refName = "";
                        // Same as the falling case with an R_TRIG instance; an unconnected contact
                        // gets a name from its id alone, such as _R_TRIG12.
                        trigName = refName.Replace('.', '_') + "_R_TRIG" + el.Id;
                        if (!TriggersDeclarations.ContainsKey(trigName))
                            TriggersDeclarations.Add(trigName, "R_TRIG");
                        _text += ConvertType(refer, "BOOL", refName, true);
                        if (string.IsNullOrEmpty(_text))
                        {
                            Errors.AddError(string.Format(Resources.CompileLDService_TranslateLdElement_, el.DisplayName, el.Id), ItemInstance,
                                MessageType.Error, "SelbeLia.Program.POUType");
                            break;
                        }
                        _text = trigName + "(clk:=" + _text + ")";
                        _elText += _text + ";\r\n";
                        _text = trigName + ".Q";
                        break;
                }
            }
            else
            if (el.ItemType.Is(SchemeTypes.Coil))
            {
                // Coils assign the incoming power flow to the linked variable, converting from
                // BOOL to the variable's type; typeStr stays empty when no variable is linked.
                CoilType coilType = el.GetPropertyValue<CoilType>("SelbeLia.Program.CoilType");
                ItemInstance refer = GetRef(el);
                string refName = GetRefName(refer, Errors);
                string typeStr = "";
                if (refer != null)
                {
                    typeStr = refer.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>().ValueTypeStringST;
                }
                // A coil directly on the left rail is driven by true.
                if (string.IsNullOrEmpty(_text))
                    _text = "true";
                // Every coil kind except the plain one passes the incoming expression on unchanged
                // to the next element, so it is kept here.
                var orgText = _text;
                switch (coilType)
                {
                    // A plain coil passes on its own variable, converted back to BOOL, so later
                    // elements read the stored value instead of repeating the expression.
                    case CoilType.None:
                        _text = refName + " := " +
                                CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                    _text);
                        _elText += cmt + _text + ";\r\n";
                        _text = CompilePOUHlp.ConvertType(ItemInstance, typeStr, "BOOL",refName);
                        break;
                    case CoilType.Inverse:
                        _text = refName + " := " +
                                 CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                     "not(" + _text + ")");
                        _elText += cmt + _text + ";\r\n";
                        _text = orgText;
                        break;
                    // Set and Reset assign only while the expression is true and leave the
                    // variable unchanged otherwise.
                    case CoilType.Set:
                        _text = "IF " + _text + " THEN " + refName + " := " +
                                 CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                     "true") + "; END_IF";
                        _elText += cmt + _text + ";\r\n";
                        _text = orgText;

                        break;
                    case CoilType.Reset:
                        _text = "IF " + _text + " THEN " + refName + " := " +
                                 CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                     "false") + "; END_IF";
                        _elText += cmt + _text + ";\r\n";
                        _text = orgText;
                        break;
                    // Edge coils first call a trigger clocked by the power flow, then assign its
                    // output to the variable; e.g. variable x, id 4 and _text a emit
                    // x_F_TRIG4(clk:=a); and then x := x_F_TRIG4.Q with type conversion.
                    case CoilType.Falling:
                        if (refName == NotConnectedText)
                            refName = "";
                        trigName = refName.Replace('.', '_') + "_F_TRIG" + el.Id;
                        if (!TriggersDeclarations.ContainsKey(trigName))
                            TriggersDeclarations.Add(trigName, "F_TRIG");
                        
                        _text = trigName + "(clk:=" + _text + ")";
                        _elText += cmt + _text + ";\r\n";
                        _text = trigName + ".Q";
                        _text = refName + " := " +
                                 CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                     _text);
                        _elText += _text + ";\r\n";
                        _text = orgText;
                        break;
                    case CoilType.Rising:
                        if (refName == NotConnectedText)
                            refName = "";
                        trigName = refName.Replace('.', '_') + "_R_TRIG" + el.Id;
                        if (!TriggersDeclarations.ContainsKey(trigName))
                            TriggersDeclarations.Add(trigName, "R_TRIG");
                        _text = trigName + "(clk:=" + _text + ")";
                        _elText += cmt + _text + ";\r\n";
                        _text = trigName + ".Q";
                        _text = refName + " := " +
                                 CompilePOUHlp.ConvertType(ItemInstance, "BOOL", typeStr,
                                     _text);
                        _elText += _text + ";\r\n";
                        _text = orgText;
                        break;
                }
            }
            else
            if (el.ItemType.Is(SchemeTypes.PowerBranch))
            {
                // A branch ORs its parallel paths. Each path starts from the incoming expression;
                // statements emitted inside the paths are gathered separately and appended after
                // those emitted before the branch.
                string resElText = _elText;
                string resText = _text;
                _elText = "";
                string res = "";
                foreach (var branch in el.ManagementService.GetUngroupedChilds(true))
                {
                    _text = resText;
                    // An empty path passes the incoming expression, or true at the left rail. For
                    // incoming a, a path with contact b plus an empty path give ( (a & b)  or a).
                    if (branch.ManagementService.GetUngroupedChilds(true).Count==0)
                    {
                        if (res != "")
                            res += " or ";
                        if (resText == "")
                        {
                            res += "true";    
                        }else
                        res +=  resText;
                        
                    }else
                    {
                        var wasErr = false;    
                        foreach (var ch in branch.ManagementService.GetUngroupedChilds(true))
                        {
                            var c = TranslateLdElement(ch);
                            if (!c)
                            {
                                wasErr = true;
                                break;
                            }
                        }
                        // A path stopped by a Terminator adds no term to the OR, but statements it
                        // emitted before the stop stay in _elText.
                        if (!wasErr)
                        {
                            if (res != "")
                                res += " or ";
                            res += " ("+_text+") ";    
                        }
                    }
                }
                _elText = resElText + _elText;
                if (!string.IsNullOrEmpty(res))
                    res = "(" + res + ")";
                // If no path added a term, res is empty and the expression after the branch is the
                // left rail again.
                _text = res;
            }
            else
            if (el.ItemType.Is(SchemeTypes.Terminator))
            {
                    // Elements after a Terminator are not translated.
                    return false;
            }
                else 
            if (el.ItemType.Is(SchemeTypes.POUUsage))
                {
                // A block call is emitted as a statement through TranslatePOU, and the power flow
                // after it becomes the block's EnO: a BOOL temporary for functions, the added
                // declaration for wrapped functions, the instance for function blocks and the type
                // name otherwise.
                pouCount++;
                    var serv = el.GetService<POUUsageService>();
                    string funcText = "";
                    TranslatePOU(el, ref funcText, "");
                    _elText += cmt + funcText + ";\r\n";
                    if (serv.IsFunction(false))
                    {
                        // The function's ENO value is read from the temporary named for its ENO
                        // parameter, declared once as a BOOL temp.
                        var enName = CompilePOUHlp.GetTempVarName(el,
                            serv.Parameters.Where(c=>c.DisplayName.ToUpper()=="ENO").FirstOrDefault());

                        string name = enName;
                        if (!AddedDeclarations.Contains(name))
                            AddedDeclarations.Add(new Decl(name, "BOOL", null, LocalAccessTypes.Temp,
                                ModifierTypes.NONE));
                        _text = name;
                    }
                    else
                    if (ItemTypeChecker.IsWrappedFuncUsage(el))
                    {
                        var addedFunctionDeclarationName = CompilePOUHlp.GetAddedFunctionDeclarationName(el);
                        _text = addedFunctionDeclarationName + ".EnO";
                    }else
                    if (serv.IsFB())
                    {
                        _text = serv.POUDeclaration.UngroupedName.ToST()+".EnO";
                    }
                    else
                    {
                        var sr = el.GetService<POUUsageService>();
                        var rName = GetFullTypeName(sr.POUType, false);
                        _text = rName + ".EnO";
                    }
                }

            return true;
        }

        /// <summary>
        /// Supplies the EN input of a call from the current power flow: the expression, or true at
        /// the left rail, is stored in a BOOL temporary named for the EN parameter, and that
        /// assignment is put ahead of any text already placed before the call. The temporary's name
        /// is returned as the argument.
        /// </summary>
        protected override string TranslateEnParameter(ItemInstance en,ItemInstance pou, Dictionary<ItemInstance, string> cast, ref string textBeforeCall)
        {
            string enValue = (_text == "" ? "true" : _text);
            string enName1 = CompilePOUHlp.GetTempVarName(pou, en);
            if (!AddedDeclarations.Contains(enName1))
                AddedDeclarations.Add(new Decl(enName1, "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
            textBeforeCall = enName1 + " := " + enValue + ";\r\n" + textBeforeCall;
            return enName1;
        }

        /// <summary>
        /// Edits to this item's AlgoritmST property schedule ParseTimer_Tick through the UI service
        /// when one is registered; any other property change except ExtendedDisplayName refreshes
        /// CachedForm, STFullText and command states. While internalChange is set, only the base
        /// handler runs.
        /// </summary>
        protected override void ItemInstance_ChildItemPropertyChanged(ItemInstance sender,NotifyItemPropertyChangedEventEventArgs e)
        {
            base.ItemInstance_ChildItemPropertyChanged(sender, e);
            if (internalChange) return;
            if (e.Item == ItemInstance && e.PropertyType != null &&
                e.PropertyType.TypeName == "SelbeLia.Program.AlgoritmST")
                {
                var uiSvc = SystemServices.Instance.GetService<IUIService>();
                if (uiSvc != null)
                {
                    uiSvc.LazyInvoke(ParseTimer_Tick);
                }
                    
                }
            else
                if (e.PropertyType != CommonProperties.ExtendedDisplayName)
                {
                    NotifyPropertyChanged("CachedForm");
                    NotifyPropertyChanged("STFullText");
                    InvalidateRequerySuggested();
                }
        }


        /// <summary>
        /// Translates every rung of the algorithm in child order. _text and _elText are reset per
        /// rung so no power flow or statements carry over; only _elText is kept, so a rung whose
        /// expression ends in no coil or call produces no code. Rungs are separated by a line
        /// break, and the call count is checked once all rungs are done.
        /// </summary>
        private string TranslatePowerLines(ItemInstance inst)
        {
            pouCount = 0;
            string text = "";
            foreach (var lines in inst.ManagementService.GetUngroupedChilds(true))
            {
                _elText = "";
                _text = "";
                foreach (var le in lines.ManagementService.GetUngroupedChilds(true))
                {
                    var b = TranslateLdElement(le);
                        if (!b)
                    {
                        break;
                    }
                }
                if (text != "")
                    text += "\r\n";
                text += _elText;
            }
            if (pouCount > MaxPOUCount)
            {
                Errors.AddError(
                    string.Format(Resources.CompileLDService_TranslatePowerLines_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику,
                        MaxPOUCount), ItemInstance, MessageType.Error,
                    "SelbeLia.Program.POUType");
            }
            return text;
        }

        protected override string TranslateALGText()
        {
                // Both declaration collections are cleared first, since rung translation fills
                // them and the declarations must match this pass only.
                AddedDeclarations.Clear();
                TriggersDeclarations.Clear();
                string el1AlgText1 = TranslatePowerLines(POUServ.AlgoritmInstance);
                TranslateDirectIOs(ref el1AlgText1);
                // A function or condition returns its result by assigning Q to the name of its
                // type at the end of the body.
                if (ItemTypeChecker.IsFunctionOrCondition(ItemInstance))
                {
                    string s = CompilePOUHlp.GetTypeName(ItemInstance);
                    if (!string.IsNullOrEmpty(s))
                        s = s.ToST();
                    if (!string.IsNullOrEmpty(el1AlgText1))
                        el1AlgText1 += ";\r\n";
                    el1AlgText1 += s + " := Q;";
                }
                // An empty body becomes a single empty statement.
                if (el1AlgText1 == "")
                    el1AlgText1 = ";";
                return el1AlgText1;
            }
        #endregion
    }
}
