/*
 * Wraps a formula-parser function block held by a tree pin. The formula is read and written on the
 * block's parser interface, and inner input pins are added and removed as items of the runtime
 * block. ApplyChange reparses the formula so the input group's count follows it, then lets the
 * base class apply the change. The GetRTPin overloads map an inner-pin index to a runtime pin; the
 * state-aware one searches the input group of that state's object and, for a pattern parser,
 * continues into the pattern group.
 */
using System;
using System.Runtime.InteropServices;
using SelbeLia.Hlp.Pins;
using SelbeLia.RT;
using SelbeLiaLib;

namespace SelbeLia.Hlp;

[ComVisible(true)]
[Guid("B00AC66C-AEBA-4434-95DE-3EC195FF0BE3")]
public class ParserHlp : ITreePinHlp
{
    public const int GroupInputs = 0;
    public const int PatternGroupInputs = 1;

    public ParserHlp(ITreePin treePin)
        : base(treePin)
    {
    }
    
    #region Properties

    public string Formula
    {
        get => ((IParserFB)FBObject).formula;
        set => ((IParserFB)FBObject).formula = value;
    }

    /// <summary>
    /// Only group 0 (GroupInputs). AllInnerPins is virtual so a subclass can return a longer list,
    /// and the stateless GetRTPin indexes into that list.
    /// </summary>
    public InnerPinHlp[] Inputs => GetInnerPins(0);

    public virtual InnerPinHlp[] AllInnerPins => Inputs; 
    #endregion
    public InnerPinHlp AddInput(string name)
    {
        return AddInnerPin(GroupInputs, name);
    }
    
    public InnerPinHlp AddInnerPin(int groupIndex, string name)
    {
        return AddInnerPin(groupIndex, name, null);
    }

    public InnerPinHlp AddInnerPin(int groupIndex, string name, Type designType)
    {
        var block = (IFBControl)TreePin.RTBlock;
        // The block creates the item and returns its id. The helper keeps that id, so
        // RemoveInnerPin later removes exactly this item through pin.InnerID.
        var id = block.AddItem(groupIndex, -1);
        var pinHlp = new InnerPinHlp(this, block, groupIndex, id) { Name = name };
        if (designType != null)
            pinHlp.DesignType = designType;
        return pinHlp;
    }

    public void RemoveInnerPin(InnerPinHlp pin)
    {
        var block = (IFBControl)TreePin.RTBlock;
        block.RemoveItem(pin.InnerID);
    }

    public override void ApplyChange(string operation)
    {
        var formulaBlock = (IParserFB)FBObject;
        var block = (IFBControl)TreePin.RTBlock;
        // Reads the current definition at item -1 of the input group, and ParseFormula overwrites
        // numInputs from the formula text. The same name and value are written back with the new
        // count; this must finish before base.ApplyChange so that code sees the updated inputs.
        block.get_ItemDef(-1, GroupInputs, out int _, out string itemName, out ushort numInputs, out object itemValue);
        var numOutputs = 0;
        var formula = formulaBlock.formula;
        formulaBlock.ParseFormula(formula, ref numInputs, ref numOutputs);
        block.put_ItemDef(-1, GroupInputs, ref itemName, ref numInputs, ref itemValue);
        base.ApplyChange(operation);
    }

    public override RTPinHlp GetRTPin(PinIDInItem pinId)
    {
        if (pinId.ItemPinType == ItemPinType.InnerPin)
        {
            var allInnerPins = AllInnerPins;
            if (pinId.IndexInItem >= allInnerPins.Length)
                throw new ArgumentOutOfRangeException(nameof(pinId.IndexInItem), pinId.IndexInItem, $"IndexInItem ({pinId.IndexInItem}) > innerPins.Length ({allInnerPins.Length}) for {FullName}");
            return allInnerPins[pinId.IndexInItem].GetRTPin();
        }
        return base.GetRTPin(pinId);
    }

    public override RTPinHlp GetRTPin(PinIDInItem pinId, Int64 stateId)
    {
        if (pinId.ItemPinType == ItemPinType.InnerPin)
        {
            var stateObject = GetObject(stateId);
            var innerPins = GetInnerPins(GroupInputs, stateObject);
            if (pinId.IndexInItem < innerPins.Length)
                return innerPins[pinId.IndexInItem].GetRTPin();
            
            if (ObjectType == EObjectType.eumPatParser)
            {
                var innerPinsPaternPin = GetInnerPins(PatternGroupInputs, stateObject);
                // Indexes past the input group continue into the pattern group: with 3 inputs and
                // 2 pattern pins, index 4 maps to pattern pin 1 and index 5 throws below.
                if (pinId.IndexInItem - innerPins.Length < innerPinsPaternPin.Length)
                    return innerPinsPaternPin[pinId.IndexInItem - innerPins.Length].GetRTPin();
            }
            
            throw new ArgumentOutOfRangeException(nameof(pinId.IndexInItem), pinId.IndexInItem, $"IndexInItem ({pinId.IndexInItem}) > innerPins.Length ({innerPins.Length}) for {FullName}");
        }
        return base.GetRTPin(pinId, stateId);
    }
}
