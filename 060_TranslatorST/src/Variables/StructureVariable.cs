/*
 * Represents access to a named field of a structure variable. On the first call, CheckOp confirms
 * the base is a structure, looks up the field, replaces Field with the key found in the field
 * table and caches that field's type. The translator comes from the settings, and the variable
 * always counts as writable.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.Variables
{
  [Serializable]
  public class StructureVariable : IVariable, IExpression
  {
    private DataType _checkOp;

    public StructureVariable(IVariable var, string field)
    {
      Variable = var;
      Field = field;
    }

    public IVariable Variable { get; }

    public string Field { get; private set; }

    public Value Value
    {
      get { throw new NotImplementedException(); }
      set { throw new NotImplementedException(); }
    }

    public IVariableTranslator VariableTranslator
    {
      get { return Settings.GetTranslationSettings.ExpressionTranslators.GetStructureVariableTranslator(this); }
    }

    public bool Updatable()
    {
      return true;
    }

    IExpressionTranslator IExpression.ExpressionTranslator
    {
      get { return VariableTranslator; }
    }

    public IType CheckOp()
    {
      if (_checkOp == null)
      {
        // As<StructureType> gives null for a non-structure base, which is reported as an illegal
        // structure variable.
        StructureType structureType = Variable.CheckOp().As<StructureType>();
        if (structureType == null)
          throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalStructureVariable", Variable.ToString());

        // A null key means the structure has no such field and throws. Otherwise Field takes the
        // returned key, so ToString after a check prints that key rather than the text as parsed.
        string key = structureType.Fields.FindKey(Field);
        Field = key ?? throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalFieldOfStructureVariable", Field, Variable.ToString());
        _checkOp = structureType.Fields[Field];
      }

      return _checkOp;
    }

    public override string ToString()
    {
      return Variable + "." + Field;
    }
  }
}
