/*
 * Translates an SFC diagram into Structured Text made of STEP, TRANSITION and ACTION blocks.
 * TranslateALGText clears the collected state and walks each flow line of the algorithm instance.
 * TranslateFlow and the recursive TranslateSFCElement append step text to the static elText and
 * record transitions in AddedTransitions and action bodies in AddedActions. The static prevStep
 * holds the element the next transition comes from, and branches turn into lists of first or last
 * step names through GetStartAnd/Or and GetFinalizationAnd/Or. Afterwards, transitions with the
 * same source and target are merged by ORing their final clauses, unused actions get empty bodies,
 * and duplicate condition names are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;

namespace SelbeLia.Scheme.Services
{
	using System.ComponentModel;
	using AlvaVio.Framework.Core.Services.Store;
    using CompileService;
    using TranslatorST;
    using ValueType;

    /// <summary>
    /// Compiler service for a POU whose algorithm is an SFC diagram; it supplies the ST text
    /// through the TranslateALGText override and fills the inherited AddedDeclarations,
    /// TriggersDeclarations and Errors collections while doing so.
    /// </summary>
    [DisplayName("Сервис компиляции программы SFC"), Description("Сервис компиляции программы SFC"), Browsable(false)]
	[ServiceDefinition(typeof(CompileSFCServiceConfig))]
	public class CompileSFCService : CompilePOUService
    {
        /// <summary>
        /// ST text of the flow line being translated; TranslateFlow resets it per line and
        /// TranslateSFCElement appends step blocks to it, or prepends them for an initial step;
        /// being static, it is shared by every instance of the service.
        /// </summary>
        private static string elText;
        /// <summary>
        /// Reset to empty at the start of each translation and placed in front of the generated
        /// step text.
        /// </summary>
        private static string actions;
        /// <summary>
        /// Maps the id of the referenced action item (or of the usage itself when it has no
        /// reference) to its "Action ... END_ACTION" block; created on first access, cleared before
        /// and after each translation.
        /// </summary>
        private Dictionary<long, string> addedActions = null; internal Dictionary<long, string> AddedActions { get { if (addedActions == null) { addedActions = new Dictionary<long, string>(); } return addedActions; } }
        /// <summary>
        /// Element that the next transition starts from: the last step, the branch element after a
        /// branch, or a jump's target; null at the start of a flow line and of each AND flow, so
        /// the first element there gets no transition of its own.
        /// </summary>
        private static ItemInstance prevStep;
        /// <summary>
        /// Appends the modifier's enum name and, when an IndicatorService with a Ref is present, ",
        /// " plus that item's ST name, so a call text "Fill(" becomes "Fill(&lt;modifier&gt;,
        /// &lt;indicator&gt;" before AddAction closes it.
        /// </summary>
        private static void AddActionModifier(ItemInstance v, ref string text)
        {
            var modif = v.GetPropertyValue<ActionModifierTypes>(SchemeProperties.ActionModifier);
            text = text+(modif).ToString();
            var indServ = v.GetService<IndicatorService>();
            if (indServ != null)
            {
                var item = indServ.Ref;
                if (item != null)
                {
                    text += ", " + item.UngroupedName.ToST();
                }
            }
        }
        /// <summary>
        /// The usage's label text names a condition of the enclosing SFCService; if that condition
        /// has a CompilePOUService, its compiled ST is reused with its own name replaced by the
        /// temp Условие_ID_&lt;usage id&gt;, otherwise the label is taken as an inline boolean
        /// expression; in both cases the temp name goes into the caller's list.
        /// </summary>
        private string GetConditionUsageText(ItemInstance inst, List<string> list)
        {
            string stcond = inst.GetPropertyValue<string>("Designer.Font.Text");
            var servSFC = inst.FindService<SFCService>(true);
            // Takes the first condition with a matching display name; repeated names are reported
            // at the end of TranslateALGText.
            var item = servSFC.Conditions.Where(c => c.DisplayName == stcond).FirstOrDefault();
            if(item!=null)
            {
                var serv = item.GetService<Services.BaseCachedFormService>() as CompilePOUService;
                if(serv!=null)
                {
                    serv.TranslateSync();
                    string name = "Условие_ID_"+inst.Id;
                    // Every occurrence of the condition's name is renamed, e.g. for condition
                    // "Ready" used by item 42, "Ready := a & b;" becomes "Условие_ID_42 := a &
                    // b;", so each usage writes its own temp.
                    string text = serv.STAlgoritmText.Replace(item.DisplayName.ToST(), name)+"\r\n";
                    // Declarations and trigger entries of the compiled condition are merged by
                    // name/key so one condition used by several steps is declared once.
                    foreach (var var in serv.AddedDeclarations)
                    {
                        if (!AddedDeclarations.Contains(var.Name))
                        {
                            AddedDeclarations.Add(var);
                        }
                    }
                    foreach (var var in serv.TriggersDeclarations)
                    {
                        if (!this.TriggersDeclarations.ContainsKey(var.Key))
                        {
                            this.TriggersDeclarations.Add(var.Key, var.Value);
                        }
                    }
                    var result = serv.POUServ.ParametersInstance.FindChildByRefName("Result");
                    // The same usage can be translated more than once (GetStepCondition and
                    // GetStepConditionName both walk the tree), so the temp is declared only if
                    // absent; its type comes from the condition's Result parameter.
                    if (result != null && !AddedDeclarations.Contains(name))
                    {
                        AddedDeclarations.Add(new Decl(name, result.GetService<ValueTypeService>().ValueTypeStringST, null, LocalAccessTypes.Temp, ModifierTypes.NONE));
                    }
                    list.Add(name);
                    return text;
                }
            }
            // A blank label is treated as a condition that is always true.
            if(stcond==null || stcond.Trim() == "")
            {
                stcond = "true";
            }
            // An inline label containing ":=" is an assignment rather than an expression; this
            // adds a compile error tagged with the usage, but text generation continues.
            if(stcond.Contains(":="))
            {
                Errors.Add(SystemMessage.GetMessage(new CompileError() { ErrorMessage = Properties.Resources.CompileSFCService_GetConditionUsageText_, Tag = inst }, "SelbeLia.Program.POUType"));
            }
            string stname = "Условие_ID_" + inst.Id;
            // E.g. usage id 7 with label "x > 5" gives "Условие_ID_7 := x > 5;" followed by a line
            // break, with Условие_ID_7 declared as a temp BOOL.
            string txt = stname + " := " + stcond + ";\r\n";
            if (!AddedDeclarations.Contains(stname))
            {
                AddedDeclarations.Add(new Decl(stname, "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
            }
            list.Add("Условие_ID_" + inst.Id);
            return txt;
        }

        /// <summary>
        /// Looks up the label among the SFCService's actions; a found, compiled action returns its
        /// synchronously translated ST and merges its declarations and triggers, otherwise the
        /// label text plus ";" is used as an inline statement.
        /// </summary>
        private string GetActionUsageText(ItemInstance inst)
        {
            string stcond = inst.GetPropertyValue<string>("Designer.Font.Text");
            var servSFC = inst.FindService<SFCService>(true);
            var item = servSFC.Actions.Where(c => c.DisplayName == stcond).FirstOrDefault();
            if (item != null)
            {
                var serv = item.GetService<Services.BaseCachedFormService>() as CompilePOUService;
                if (serv != null)
                {
                    serv.TranslateSync();
                    foreach (var var in serv.AddedDeclarations)
                    {
                        if (!AddedDeclarations.Contains(var.Name))
                        {
                            AddedDeclarations.Add(var);
                        }
                    }
                    foreach (var var in serv.TriggersDeclarations)
                    {
                        if (!this.TriggersDeclarations.ContainsKey(var.Key))
                        {
                            this.TriggersDeclarations.Add(var.Key, var.Value);
                        }
                    }
                    return serv.STAlgoritmText;
                }

            }
            return stcond +";";
        }
        /// <summary>
        /// Builds the call lines for the ActionUsage children of the step's Actions child,
        /// registering each body through AddAction; returns "" when there is no Actions child or it
        /// has no children, and other child types are skipped.
        /// </summary>
        private string GetStepActions(ItemInstance step)
        {
            var childAction = step.FindChildByRefName("Actions");
            if (childAction == null)
            {
                return "";
            }
            var childs = childAction.ManagementService.GetUngroupedChilds(true);
            if (childs.Count == 0)
            {
                return "";
            }
            string act = "";
            foreach (var item in childs)
            {
                if (item.ItemType == SchemeTypes.ActionUsage)
                {
                    var str = GetActionUsageText(item);
                    act+=AddAction(str, item);
                }
            }
            return act;
        }
        /// <summary>
        /// Registers the action body under the referenced item's id and name, or under the usage's
        /// id with the name ACTION_&lt;id&gt; when there is no reference, and returns the call line
        /// "name(&lt;modifier&gt;[, &lt;indicator&gt;]);" for the step body.
        /// </summary>
        private string AddAction(string actionText, ItemInstance v)
        {
            long id = v.Id;
            string name = "";
            var refItem = v.FollowLink(CommonLinks.Reference).FirstOrDefault();
            if (refItem != null)
            {
                id = refItem.Id;
                name = refItem.DisplayName.ToST();
            }
            else
            {
                id = v.Id;
                name = "ACTION_" + id;
            }
            string txtActoin = "Action " + name +":\r\n";
            txtActoin += actionText + "\r\nEND_ACTION";
            // Only the first body per id is kept, so an action referenced by several steps is
            // emitted once while each step still gets its own call line.
            if(!AddedActions.ContainsKey(id))
            {
                AddedActions.Add(id, txtActoin);
            }
            string act = name + "(";
            AddActionModifier(v, ref act);
            act += ");\r\n";
            return act;
        }
        /// <summary>
        /// Produces the assignment lines for the step's condition tree. With cut set, it appends
        /// the final ":=name;" clause that the transition merge later splits on. No Conditions
        /// child gives ":= true;". An empty child declares a BOOL set to true.
        /// </summary>
        private string GetStepCondition(ItemInstance step, bool cut)
        {
            var childCon = step.FindChildByRefName("Conditions");
            if (childCon == null)
            {
                return ":= true;\r\n";
            }
            // The name is built from the Conditions child's id, not the step's, which is the same
            // name GetStepConditionName returns.
            string name = "Условие_ID_" + childCon.Id;
            var childs = childCon.ManagementService.GetUngroupedChilds(true);
            if (childs.Count == 0)
            {
                if (!AddedDeclarations.Contains(name))
                {
                    AddedDeclarations.Add(new Decl(name, "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
                }
                // E.g. for Conditions id 15 this returns "Условие_ID_15:= true;", a line break and
                // ":=Условие_ID_15;"; the final clause is present even when cut is false.
                return name +":= true;\r\n:=" + name+";";
            }
            List<string> list = new List<string>();
            string txt = "";
            GetConditionsText(childCon, list, ref txt);
            // The trailing ":=name;" clause is what TranslateALGText cuts off and ORs when two
            // transitions share a source and target.
            if (cut)
            {
                txt += ":=" + name + ";";
            }
            return txt;
        }
        /// <summary>
        /// Returns the variable name for the step's condition, or "true;" when there is none; it
        /// still walks the tree so the declarations for that name are registered.
        /// </summary>
        private string GetStepConditionName(ItemInstance step)
        {
            var childCon = step.FindChildByRefName("Conditions");
            if (childCon == null)
            {
                return "true;";
            }
            var childs = childCon.ManagementService.GetUngroupedChilds(true);
            if (childs.Count == 0)
            {
                return "true;";
            }
            List<string> list = new List<string>();
            string txt = "";
            GetConditionsText(childCon, list, ref txt);
            return "Условие_ID_" + childCon.Id;

        }
        /// <summary>
        /// Recursive: a ConditionUsage appends its own text; an OR or AND node first translates all
        /// its children, then assigns their collected names, joined by " or " or " &amp; ", to
        /// Условие_ID_&lt;node id&gt;, declares it BOOL and passes the name up; other item types
        /// add nothing.
        /// </summary>
        private void GetConditionsText(ItemInstance v, List<string> list, ref string txt)
        {
            if(v.ItemType == SchemeTypes.ConditionUsage)
            {
                string str = GetConditionUsageText(v, list);
                txt += str+";\r\n";
            }
            else if (v.ItemType == SchemeTypes.ConditionsOr)
            {
                List<string> list1 = new List<string>();
                foreach (var item in v.UngroupedChilds)
                {
                    GetConditionsText(item, list1, ref txt);
                }
                // A group without usable children becomes "true", so an empty OR or AND never
                // yields an empty expression.
                if (list1.Count == 0)
                {
                    list1.Add("true");
                }
                string strList = "";
                foreach (var item in list1)
                {
                    if (!string.IsNullOrEmpty(strList))
                    {
                        strList += " or ";
                    }
                    strList += item;
                }
                string name = "Условие_ID_" + v.Id;
                txt += name+ ":="+ strList +";\r\n";
                if (!AddedDeclarations.Contains(name))
                {
                    AddedDeclarations.Add(new Decl(name, "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
                }
                list.Add(name);
            }
            else if (v.ItemType == SchemeTypes.ConditionsAnd)
            {
                List<string> list1 = new List<string>();
                foreach (var item in v.UngroupedChilds)
                {
                    GetConditionsText(item, list1, ref txt);
                }
                if (list1.Count == 0)
                {
                    list1.Add("true");
                }
                string strList = "";
                foreach (var item in list1)
                {
                    if (!string.IsNullOrEmpty(strList))
                    {
                        strList += " & ";
                    }
                    strList += item;
                }
                string name = "Условие_ID_" + v.Id;
                // E.g. AND id 20 over usages 21 and 22 yields their two assignments and then
                // "Условие_ID_20:=Условие_ID_21 & Условие_ID_22;".
                txt += name + ":=" + strList + ";\r\n";
                if (!AddedDeclarations.Contains(name))
                {
                    AddedDeclarations.Add(new Decl(name, "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
                }
                list.Add(name);
            }
        }

        /// <summary>
        /// Collects, in order, the conditions of the OR alternatives placed before callFlow: the
        /// key is the step's condition text and the value its condition name. A nested OR in front
        /// is entered through its first flow's first element, and because callFlow is not among the
        /// nested flows, every nested alternative is collected.
        /// </summary>
        private void FillOrList(ItemInstance el, ItemInstance callFlow, Dictionary<string, string> list)
        {
            foreach (var itemFl in el.Parent.Parent.UngroupedChilds)
            {
                // Stops at the alternative being translated, so only earlier siblings form its
                // priority guard.
                if (itemFl == callFlow)
                {
                    return;
                }
                var stepFl = itemFl.UngroupedChilds.FirstOrDefault();
                if (stepFl != null)
                {
                    if (stepFl.ItemType.Is(SchemeTypes.FlowBranchOR))
                    {
                        var insBranch = stepFl.UngroupedChilds.FirstOrDefault();
                        if (insBranch != null)
                        {
                            var stepFl2 = insBranch.UngroupedChilds.FirstOrDefault();
                            if (stepFl2 != null)
                            {
                                FillOrList(stepFl2, callFlow, list);
                            }
                        }
                    }
                    else
                    {
                        list.Add(GetStepCondition(stepFl, false), GetStepConditionName(stepFl));
                    }
                }
            }

        }

        /// <summary>
        /// Transitions recorded during the walk; they are emitted only after all steps, with
        /// identical source/target pairs merged.
        /// </summary>
        private List<TransitionStruct> addedTransitions;
        private List<TransitionStruct> AddedTransitions { get { if (addedTransitions == null) { addedTransitions = new List<TransitionStruct>(); } return addedTransitions; } }
        
        /// <summary>
        /// Records a transition from prevStepName to name and returns "", so the elText += calls at
        /// the call sites add no text; nothing is recorded when either name is empty, e.g. a jump
        /// without a target or a branch whose flows start with no step.
        /// </summary>
        private string GetTransitionBody(ItemInstance el, string prevStepName, string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                return "";
            }
            if(string.IsNullOrEmpty(prevStepName))
            {
                return "";
            }
            // A target that starts an alternative of an OR branch gets a priority guard. Its condition
            // is ANDed with not(...) of the conditions of the sibling flows placed before it, so
            // only the first true branch fires.
            if(el.Parent.Parent.ItemType.Is(SchemeTypes.FlowBranchOR) && el.Parent.UngroupedChilds.FirstOrDefault() == el)
            {
                Dictionary<string, string> list = new Dictionary<string, string>();
                FillOrList(el, el.Parent, list);
                // An alternative without conditions is handled separately because it has no
                // condition variable to guard.
                bool isEmpty = false;
                var childCon = el.FindChildByRefName("Conditions");
                if (childCon == null || childCon.ManagementService.GetUngroupedChilds(true).Count == 0)
                {
                    isEmpty = true;
                }
                string astr = GetStepCondition(el, false)+"\r\n";
                string txt = "";
                if (isEmpty)
                {
                    if (list.Count != 0)
                    {
                        // Any earlier alternative takes priority, so an unconditioned later
                        // alternative's transition body is false.
                        txt = ":=false;";
                    }
                    else
                    {
                        // Removes the line break added above, leaving GetStepCondition's text,
                        // e.g. ":= true;" for a step without Conditions.
                        txt = astr.Substring(0, astr.Length - 2);
                    }
                }
                else
                {
                    // Joins the sibling condition names with " or "; a trailing ';' left by a
                    // "true;" name is stripped from the end of the joined string.
                    string strof = "";
                    foreach (var item in list)
                    {
                        if (strof != "")
                        {
                            strof += " or ";
                        }
                        strof += item.Value;
                    }
                    // E.g. own name C with earlier siblings A and B gives the final clause ":=C &
                    // not(A or B);" after the assignment lines of astr.
                    string strif = ":=" + GetStepConditionName(el);
                    if (list.Count != 0)
                    {
                        if (strof.LastOrDefault() == ';')
                        {
                            strof = strof.Substring(0, strof.Length - 1);
                        }
                        strif += " & not(" + strof + ")";
                    }
                    txt = astr + strif + ";";
                }

                AddedTransitions.Add(new TransitionStruct() {PrevStep = prevStepName, Step = name, Body = txt });
            }
            else
            {
                // Non-guarded targets use cut=true so the body ends in a ":=name;" clause that the
                // merge in TranslateALGText can split on.
                AddedTransitions.Add(new TransitionStruct() { PrevStep = prevStepName, Step = name, Body = GetStepCondition(el, true) });
            }
            return "";
        } 
        /// <summary>
        /// Comma-separated names of the last steps of every flow in the AND branch's Flows child,
        /// descending into nested branches and skipping terminators; used as one combined source,
        /// e.g. "S3,S7".
        /// </summary>
        private static string GetFinalizationAnd(ItemInstance branch)
        {
            string br = "";
            var flows = branch.FindChildByRefName("Flows");
            if (flows != null)
            {
                foreach (var fl in flows.UngroupedChilds)
                {
                    var el = fl.UngroupedChilds.LastOrDefault();
                    if (el != null)
                    {
                        if (el.ItemType.Is(SchemeTypes.FlowBranchOR))
                        {
                            foreach (var item in GetFinalizationOr(el))
                            {
                                if (br != "")
                                {
                                    br += ",";
                                }
                                br += item;
                            }
                        }
                        else if (el.ItemType.Is(SchemeTypes.FlowBranchAND))
                        {
                            var item = GetFinalizationAnd(el);
                            if (br != "")
                            {
                                br += ",";
                            }
                            br += item;
                        }
                        else if (!el.ItemType.Is(SchemeTypes.Terminator))
                        {
                            if (el.ItemType.Is(SchemeTypes.Step))
                            {
                                if (br != "")
                                {
                                    br += ",";
                                }
                                br += el.DisplayName.ToST();
                            }

                        }
                        
                    }
                }
            }
            return br;
        
        }
        /// <summary>
        /// Comma-separated names of the first steps of each flow in the branch's Flows child,
        /// descending into nested branches; empty pieces get no comma. Used as the single target of
        /// the transition into a simultaneous branch.
        /// </summary>
        private static string GetStartAnd(ItemInstance branch)
        {
            string br = "";
            var flows = branch.FindChildByRefName("Flows");
            foreach (var fl in flows.UngroupedChilds)
            {
                var el = fl.UngroupedChilds.FirstOrDefault();
                if (el != null)
                {
                    if (el.ItemType.Is(SchemeTypes.FlowBranchOR))
                    {
                        foreach (var item in GetStartOr(el))
                        {
                            if (br != "" && item != "")
                            {
                                br += ",";
                            }
                            br += item;
                        }
                    }
                    else if (el.ItemType.Is(SchemeTypes.FlowBranchAND))
                    {
                        var item = GetStartAnd(el);
                        if (br != "" && item != "")
                        {
                            br += ",";
                        }
                        br += item;
                    }
                    else if (!el.ItemType.Is(SchemeTypes.Terminator))
                    {
                        if (el.ItemType.Is(SchemeTypes.Step))
                        {
                            var text = el.DisplayName.ToST();
                            if (br != "" && text != "")
                            {
                                br += ",";
                            }
                            br += text;
                        }
                    }
                }
            }
            return br;
        }
        /// <summary>
        /// One entry per alternative's first step; a nested OR contributes all of its entries and a
        /// nested AND contributes its joined list as one entry.
        /// </summary>
        private static string[] GetStartOr(ItemInstance branch)
        {
            List<string> list = new List<string>();
            foreach (var fl in branch.UngroupedChilds)
            {
                var el = fl.UngroupedChilds.FirstOrDefault();
                if (el != null)
                {
                    if (el.ItemType.Is(SchemeTypes.FlowBranchOR))
                    {
                        list.AddRange(GetStartOr(el));
                    }
                    else if (el.ItemType.Is(SchemeTypes.FlowBranchAND))
                    {
                        var item = GetStartAnd(el);
                        list.Add(item);
                    }
                    else if (!el.ItemType.Is(SchemeTypes.Terminator))
                    {
                        if (el.ItemType.Is(SchemeTypes.Step))
                        {
                            list.Add(el.DisplayName.ToST());
                        }
                    }
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// One entry per alternative's last element, so after an OR branch the next element gets a
        /// separate transition from each alternative.
        /// </summary>
        private static string[] GetFinalizationOr(ItemInstance branch)
        {
            List<string> list = new List<string>();
            foreach (var fl in branch.UngroupedChilds)
            {
                var el = fl.UngroupedChilds.LastOrDefault();
                if (el != null)
                {
                    if (el.ItemType.Is(SchemeTypes.FlowBranchOR))
                    {
                        list.AddRange(GetFinalizationOr(el));
                    }
                    else if (el.ItemType.Is(SchemeTypes.FlowBranchAND))
                    {
                        list.Add(GetFinalizationAnd(el));
                    }
                    else if (!el.ItemType.Is(SchemeTypes.Terminator))
                    {
                        if (el.ItemType.Is(SchemeTypes.Step))
                        {
                            list.Add(el.DisplayName.ToST());
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Translates one element and returns false after a Jump or Terminator, which makes the
        /// callers stop translating the rest of that flow; a Jump without a JumpService returns
        /// true and is skipped.
        /// </summary>
        private bool TranslateSFCElement(ItemInstance el)
        {
            // The sources of this element's transition: a single step name, one joined name after
            // an AND branch, or one name per alternative after an OR branch.
            string[] prevStepNames = null;
            if (prevStep != null)
            {
                if (prevStep.ItemType.Is(SchemeTypes.FlowBranchAND))
                {
                    prevStepNames = new string[] { GetFinalizationAnd(prevStep) };
                }
                else if (prevStep.ItemType.Is(SchemeTypes.FlowBranchOR))
                {
                    prevStepNames = GetFinalizationOr(prevStep);
                }
                else
                {
                    prevStepNames = new string[] { prevStep.DisplayName.ToST() };
                }
            }
            if (el.ItemType.Is(SchemeTypes.Start))
            {
                if (prevStepNames != null)
                {
                    string name = el.DisplayName.ToST();
                    if (prevStepNames.Length == 1)
                    {
                        elText += GetTransitionBody(el, prevStepNames.First(), name);
                    }
                    else
                    {
                        foreach (var prevstepname in prevStepNames)
                        {
                            elText += GetTransitionBody(el, prevstepname, name);
                        }
                    }
                }
                // The initial step block is put before the text already gathered for this flow
                // line, so it is emitted first.
                elText = "\r\nINITIAL_STEP " + el.DisplayName.ToST() + ":\r\n" + GetStepActions(el) + "\r\nEND_STEP\r\n" + elText;
                prevStep = el;
            }
            else if (el.ItemType.Is(SchemeTypes.Step))
            {
                if (prevStepNames != null)
                {
                    string name = el.DisplayName.ToST();
                    if (prevStepNames.Length == 1)
                    {
                        elText += GetTransitionBody(el, prevStepNames.First(), name);
                    }
                    else
                    {
                        foreach (var prevstepname in prevStepNames)
                        {
                            elText += GetTransitionBody(el, prevstepname, name);
                        }
                    }
                }
                elText += "\r\nSTEP " + el.DisplayName.ToST() + ":\r\n" + GetStepActions(el) + "\r\nEND_STEP\r\n";
                prevStep = el;

            }
            else if (el.ItemType.Is(SchemeTypes.Jump))
            {
                var serv = el.GetService<JumpService>();
                if (serv == null)
                {
                    return true; 
                }
                string name = "";
                var ref_obj = serv.Ref;
                if (ref_obj != null)
                {
                    name = ref_obj.DisplayName.ToST();
                }
                if (prevStepNames != null)
                {
                    if (prevStepNames.Length == 1)
                    {
                        elText += GetTransitionBody(el, prevStepNames.First(), name);
                    }
                    else
                    {
                        foreach (var prevstepname in prevStepNames)
                        {
                            elText += GetTransitionBody(el, prevstepname, name);
                        }
                    }
                }
                // The flow stops after a jump, so the target only matters as the source for
                // callers that keep walking; it is null when the jump has no reference.
                prevStep = ref_obj;
                return false;

            }
            else if (el.ItemType.Is(SchemeTypes.FlowBranchOR))
            {
                // Every alternative starts from the same source; afterwards the branch itself
                // becomes prevStep so the next element's sources come from GetFinalizationOr.
                ItemInstance prevst = prevStep;
                foreach (var fl in el.ManagementService.GetUngroupedChilds(true))
                {
                    prevStep = prevst;
                    var items = fl.ManagementService.GetUngroupedChilds(true);
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        if (!TranslateSFCElement(item))
                        {
                            break;
                        }
                    }
                }
                prevStep = el;
            }
            else if (el.ItemType.Is(SchemeTypes.FlowBranchAND))
            {
                if (prevStepNames != null)
                {
                    // The transition into the branch targets all first steps together through
                    // their joined names.
                    string name = GetStartAnd(el);
                    if (prevStepNames.Length == 1)
                    {
                        elText += GetTransitionBody(el, prevStepNames.First(), name);
                    }
                    else
                    {
                        foreach (var prevstepname in prevStepNames)
                        {
                            elText += GetTransitionBody(el, prevstepname, name);
                        }
                    }
                }
                var flows = el.FindChildByRefName("Flows");
                if (flows != null)
                {
                    foreach (var fl in flows.ManagementService.GetUngroupedChilds(true))
                    {
                        var items = fl.ManagementService.GetUngroupedChilds(true);
                        // Cleared per flow so the first step inside each flow gets no separate
                        // transition; the one recorded above enters them all.
                        prevStep = null;
                        for (int i = 0; i < items.Count; i++)
                        {
                            var item = items[i];
                            if (!TranslateSFCElement(item))
                            {
                                break;
                            }
                        }
                    }
                }
                prevStep = el;
            }
            else if (el.ItemType.Is(SchemeTypes.Terminator))
            {
                if (prevStepNames != null)
                {
                    if (prevStepNames.Length == 1)
                    {
                        // Terminators lead into INTERNAL_FINAL_STEP, which TranslateALGText
                        // appends after all flow lines.
                        elText += GetTransitionBody(el, prevStepNames.First(), "INTERNAL_FINAL_STEP");
                    }
                    else
                    {
                        foreach (var prevstepname in prevStepNames)
                        {
                            elText += GetTransitionBody(el, prevstepname, "INTERNAL_FINAL_STEP");
                        }
                    }
                }
                return false;

            }
            return true;
        }



        /// <summary>
        /// Resets prevStep and elText, translates the flow line's elements until one returns false,
        /// then appends elText to algText, separated by a line break from earlier lines.
        /// </summary>
        private void TranslateFlow(ItemInstance pl, ref string algText)
        {
            prevStep = null;
            string txt = "";
            elText = "";
            foreach (var el in pl.ManagementService.GetUngroupedChilds(true))
            {
                if (!TranslateSFCElement(el))
                {
                    break;
                }
                
            }
            if (algText != "")
            {
                algText += "\r\n";
            }
            algText += txt + elText;
        }
        

        /// <summary>
        /// Each child of the algorithm instance is translated as an independent flow line.
        /// </summary>
        private string TranslateFlowLines(ItemInstance inst)
        {
            string algText = "";
            foreach (var item in inst.ManagementService.GetUngroupedChilds(true))
            {
                TranslateFlow(item, ref algText);
            }
            return algText;
        }
        #region Трансляция программы в текст ST
        /// <summary>
        /// Order matters: state is cleared, steps are generated (which fills the declaration,
        /// action and transition collections), then actions are appended, transitions merged and
        /// emitted, unused actions stubbed and condition names checked.
        /// </summary>
        protected override string TranslateALGText()
        {
            AddedDeclarations.Clear();
            TriggersDeclarations.Clear();
            AddedTransitions.Clear();
            AddedActions.Clear();
            elText = "";
            actions = "";
            prevStep = null;
            string str = TranslateFlowLines(POUServ.AlgoritmInstance);
            // The shared end step that every terminator transition targets.
            str += "\r\nSTEP INTERNAL_FINAL_STEP: END_STEP";
            str = actions + str;
            // Runs on the step text alone, before the action and transition blocks are appended.
            TranslateDirectIOs(ref str);

            str += "\r\n";
            foreach (var item in AddedActions.Values)
            {
                str += "\r\n\r\n" + item;
            }
            str += "\r\n";

            List<TransitionStruct> list = new List<TransitionStruct>();
            // Iterates a snapshot; records already merged into an earlier one are in list and are
            // not emitted again.
            foreach (var item in AddedTransitions.ToArray())
            {
                if (!list.Contains(item))
                {
                    // All other records with the same source and target as this one.
                    var list2 = AddedTransitions.Where(c => c.PrevStep == item.PrevStep && c.Step == item.Step && item != c).ToList();
                    if (list2.Count != 0)
                    {

                        foreach (var item2 in list2)
                        {
                            list.Add(item2);
                            // Every Body ends in a ":=expr;" clause (a step without conditions
                            // gives ":= true;"), which is cut off here.
                            int tr1index = item.Body.LastIndexOf(":=");
                            string tr1 = item.Body.Substring(tr1index, item.Body.Length - tr1index);
                            item.Body = item.Body.Replace(tr1, "");
                            tr1 = tr1.Replace(":=", "").Replace(";", "");
                            tr1index = item2.Body.LastIndexOf(":=");
                            string tr2 = item2.Body.Substring(tr1index, item2.Body.Length - tr1index);
                            item2.Body = item2.Body.Replace(tr2, "");
                            tr2 = tr2.Replace(":=", "").Replace(";", "");
                            // E.g. bodies "A:=x;" with tail ":=A;" and "B:=y;" with tail ":=B;"
                            // become "A:=x;", "B:=y;" and ":=(A)or(B);"; a third duplicate C then
                            // gives ":=((A)or(B))or(C);".
                            item.Body += item2.Body + ":=(" + tr1 + ")or(" + tr2 + ");";
                        }
                    }
                    // Source and target may be comma lists coming from AND branches.
                    string txt = "\r\nTRANSITION FROM (" + item.PrevStep + ") TO (" + item.Step + "):\r\n" + item.Body + "\r\nEND_TRANSITION\r\n";
                    str += txt;
                }
            }
            // Every action under this POU's Actions child that no step registered still gets an
            // "Action name:" block whose body is an empty statement.
            var actionItems = ItemInstance.FindChildByRefName("Actions");
            if (actionItems != null)
            {
                foreach (var valObj in actionItems.UngroupedChilds)
                {
                    long id = valObj.Id;
                    if (!AddedActions.ContainsKey(id))
                    {
                        string name = valObj.DisplayName.ToST();
                        string act = "Action " + name + ":\r\n";
                        act += "\r\n;\r\nEND_ACTION";


                        str += "\r\n\r\n" + act;
                    }
                }
            }
            // Conditions are looked up by display name, first match wins, so each repeated name
            // after its first occurrence is reported as an error.
            var condItems = ItemInstance.FindChildByRefName("Conditions");
            if (condItems != null)
            {
                List<string> list2 = new List<string>();
                foreach (var item in condItems.UngroupedChilds)
                {
                    if (list2.Contains(item.DisplayName))
                    {
                        Errors.Add(SystemMessage.GetMessage(new CompileError(string.Format(Properties.Resources.CompileSFCService_TranslateALGText_Условие_с_именем__0__уже_существует, item.DisplayName), Properties.Resources.CompileSFCService_TranslateALGText_Условия, Properties.Resources.CompileSFCService_TranslateALGText_Условия, item), "SelbeLia.Program.POUType"));
                    }
                    else
                    {
                        list2.Add(item.DisplayName);
                    }
                }
            }
            if (str == "")
            {
                str = ";";
            }
            // Cleared so the action and transition records of this run do not stay in memory after
            // the text is built.
            AddedActions.Clear();
            AddedTransitions.Clear();
            return str;
        }
        #endregion
    }
}
