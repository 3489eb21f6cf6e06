/*
 * Stands in for a type that can only be subclassed. Most members throw NotSupportedException, and
 * TypeHash throws NotImplementedException. The queries a type check may ask answer without
 * throwing: the type derives from nothing, accepts nothing, has size 0, is neither integral, real
 * nor signed, and is named after its runtime class. The interface-typed As, Is and Equals fall
 * back to plain casts and object equality.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Expression;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;

namespace TranslatorST.DataTypes
{
  public class DummyType : IType, ISpecInit, IDeclaration, IEquatable<IType>
  {
    /// <summary>
    /// The constructor is protected, so instances exist only through derived classes.
    /// </summary>
    protected DummyType()
    {
    }

    public IType Create()
    {
      throw new NotSupportedException();
    }

    public KeyValuePair<IType, Value> TryGetTypeAndInit()
    {
      throw new NotSupportedException();
    }

    public void CheckDeclare()
    {
      throw new NotSupportedException();
    }

    public string Declare()
    {
      throw new NotSupportedException();
    }

    public object Tag
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public ITypePrinter TypePrinter { get { throw new NotSupportedException(); } }

    public bool IsDerivedFrom(IType type)
    {
      // This returns false for every argument, including the dummy itself.
      return false;
    }

    public bool IsAssignableFrom(IType type)
    {
      // A dummy target fails Assigment.AssigmentCheck for any expression, because its
      // IsDerivedFrom(BOOL) is also false and the BOOL allowance never applies.
      return false;
    }

    public Value CheckValue(Value value)
    {
      throw new NotSupportedException();
    }

    public string Name
    {
      // GetType() uses the runtime class, so each subclass reports its own full class name.
      get { return GetType().FullName; }
    }

    public Value DefaultValue
    {
      get { throw new NotSupportedException(); }
    }

    public bool IsOveritedDefaultValue
    {
      get { throw new NotSupportedException(); }
    }

    public void SetDefaultValue(Value defaultValue)
    {
      throw new NotSupportedException();
    }

    public void SetName(string name)
    {
      throw new NotSupportedException();
    }

    public uint TypeHash
    {
      get { throw new NotImplementedException(); }
    }

    public DataType CreateChild()
    {
      throw new NotSupportedException();
    }

    public int SizeOf
    {
      get { return 0; }
    }

    public bool IsIntegral
    {
      get { return false; }
    }

    public bool IsReal
    {
      get { return false; }
    }

    public bool IsSigned
    {
      get { return false; }
    }

    T IType.As<T>()
    {
      return this as T;
    }

    bool IType.Is<T>()
    {
      return this is T;
    }

    bool IEquatable<IType>.Equals(IType type)
    {
      // This delegates to object.Equals, so unless a subclass overrides it, two dummies are equal
      // only when they are the same instance.
      return this.Equals((object) type);
    }

  }
}
