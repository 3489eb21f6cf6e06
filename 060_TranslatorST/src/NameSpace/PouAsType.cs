/*
 * Lets a POU name stand in wherever a type is expected, resolving the name to the POU's type the
 * first time any member needs it. Nearly every IType member, including equality and hashing,
 * forwards to that resolved type. The declaration hooks do nothing, and renaming or setting a
 * default value throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.NameSpace
{
	[Serializable]
	internal class PouAsType : IType, ISpecInit, IDeclaration, IEquatable<IType>, ITypeBuilder
	{
		private readonly PouName _pouName;
		private IType _type;
		public PouAsType(PouName pouName)
		{
			_pouName = pouName;
		}
		/// <summary>
		/// Caches the type after the first successful resolution. A failed resolution leaves _type
		/// null, so the next access retries and throws again.
		/// </summary>
		private IType Type
		{
			get { return _type ?? CreateType(); }
		}
		public virtual IType CreateType()
		{
			_pouName.GetPou<IType>();
			// Resolution fails if the POU is not a type or if the name still has unresolved
			// trailing parts in RestNames.
			if (!(_pouName.POU is IType) || _pouName.RestNames.Length > 0)
				throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownType", new[] { _pouName.ToString() });
			return _type = (IType)_pouName.POU;
		}
		public void CheckDeclare()
		{}
		public string Declare()
		{
			return string.Empty;
		}
		public object Tag
		{
			get { return Type.Tag; }
			set { Type.Tag = value; }
		}
		public IType Create()
		{
			return Type.Create();
		}
		public KeyValuePair<IType, Value> TryGetTypeAndInit()
		{
			return Type.TryGetTypeAndInit();
		}

		public ITypePrinter TypePrinter
		{
			get { return Type.TypePrinter; }
		}

		public bool IsDerivedFrom(IType type)
		{
			return Type.IsDerivedFrom(type);
		}

		public bool IsAssignableFrom(IType type)
		{
			return Type.IsAssignableFrom(type);
		}
		public Value CheckValue(Value value)
		{
			return Type.CheckValue(value);
		}
		public string Name
		{
			get { return Type.Name; }
		}
		public Value DefaultValue
		{
			get { return Type.DefaultValue; }
		}
		public bool IsOveritedDefaultValue
		{
			get { return Type.IsOveritedDefaultValue; }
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
			get { return Type.TypeHash; }
		}
		public DataType CreateChild()
		{
			return Type.CreateChild();
		}

		public int SizeOf
		{
			get { return Type.SizeOf; }
		}

		public bool IsIntegral
		{
			get { return Type.IsIntegral; }
		}

		public bool IsReal
		{
			get { return Type.IsReal; }
		}

		public bool IsSigned
		{
			get { return Type.IsSigned; }
		}

		/// <summary>
		/// Tries a direct cast of the resolved type first, then falls back to that type's own
		/// As&lt;T&gt;, so lookups can chain through further wrappers.
		/// </summary>
		T IType.As<T>()
		{
			var result = Type as T;
			if (result == null)
				result = Type.As<T>();
			return result;
		}

		bool IType.Is<T>()
		{
			return Type is T || Type.Is<T>();
		}
		/// <summary>
		/// The static object.Equals returns true when both sides are null and otherwise ends in the
		/// Equals override below.
		/// </summary>
		public static bool operator ==(PouAsType pouAsType, IType type)
		{
			return Equals(pouAsType, type);
		}
		public static bool operator !=(PouAsType pouAsType, IType type)
		{
			return !(pouAsType == type);
		}

		public override string ToString()
		{
			return _pouName.ToString();
		}
		bool IEquatable<IType>.Equals(IType type)
		{
			return Equals(type);
		}

		/// <summary>
		/// Delegating here forces name resolution, so comparing or hashing an unresolvable name
		/// throws SemanticErrorMessage.
		/// </summary>
		public override bool Equals(object obj)
		{
			return Type.Equals(obj);
		}
		public override int GetHashCode()
		{
			return Type.GetHashCode();
		}
	}
}
