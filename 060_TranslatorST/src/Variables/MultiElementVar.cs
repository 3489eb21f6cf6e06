/*
 * Resolves a dotted access whose kind is known only after the base type is. On the first call,
 * CheckOp inspects the base variable's type and builds a structure field access, a function block
 * member access or a step field access, caching it in _variable; any other base type throws.
 * Value, the translator and Updatable all delegate to that resolved variable, forcing resolution
 * first if needed.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.SFC;
using TranslatorST.Var;

namespace TranslatorST.Variables
{
  [Serializable]
  public class MultiElementVar : IVariable, IExpression
  {
    private readonly IVariable _var;
    private readonly string _field;

    /// <summary> Данная переменная </summary>
    private IVariable _variable;

    private IVariable Variable
    {
      get
      {
        if (_variable == null)
          ((IExpression)this).CheckOp();
        return _variable;
      }
    }

    public MultiElementVar(IVariable var, string field)
    {
      _field = field;
      _var = var;
    }

    public IExpressionTranslator ExpressionTranslator
    {
      get { return VariableTranslator; }
    }

    public IType CheckOp()
    {
      if (_variable != null)
        return _variable.CheckOp();

      IType type = _var.CheckOp();

      // The tests run in order (StructureType, then FunctionBlock, then StepType), and the first
      // match wins.
      if (type.Is<StructureType>())
      {
        _variable = new StructureVariable(_var, _field);
        return _variable.CheckOp();
      }

      if (type.Is<FunctionBlock>())
      {
        // This branch and the step branch cast the base directly, so a base whose type is a
        // function block must be an IVar, and one whose type is a step must be a StepVar.
        _variable = new VarOfFunctionBlock((IVar)_var, _field);
        return _variable.CheckOp();
      }

      if (type.Is<StepType>())
      {
        _variable = new StepVariable(((StepVar)_var).Step, _field);
        return _variable.CheckOp();
      }

      throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalStructureVariable", _var.ToString());
    }

    public Value Value
    {
      get { return Variable.Value; }
      set { Variable.Value = value; }
    }

    public IVariableTranslator VariableTranslator
    {
      get { return Variable.VariableTranslator; }
    }

    public bool Updatable()
    {
      return Variable.Updatable();
    }

    public override string ToString()
    {
      // This prints the base and field as written, not the resolved variable.
      return _var + "." + _field;
    }
  }
}
