/*
 * Defines conditions that the items-management triggers evaluate against an item instance, plus
 * ContextChangedArgs, which carries one property change: the source item, the property name, and
 * the old and new values. Each condition resolves its target with GetItem(contextItem). Its Check
 * returns true or false, or null when the outcome cannot be determined because an exception was
 * caught or the expression is missing. EqualsIdCondition compares the item's Id text with Value.
 * EqualsExpressionCondition compiles Value as a Dynamic LINQ lambda and caches the compiled
 * delegate. PropertyReadonlyCondition asks the item's properties presenter whether the named
 * property is read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Properties;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
	#region Условия

	/// <summary>
	/// Аргументы изменения контекста
	/// </summary>
	public class ContextChangedArgs
	{
		/// <summary>
		/// Источник события (объект управления)
		/// </summary>
		public ItemInstance Source;
		/// <summary>
		/// Свойство, по которому произошли изменения
		/// </summary>
		public string Property;
		/// <summary>
		/// Старое значение
		/// </summary>
		public object OldValue;
		/// <summary>
		/// Новое значение
		/// </summary>
		public object NewValue;

		/// <summary>
		/// конструктор
		/// </summary>
		/// <param name="inst"></param>
		/// <param name="prop"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		public ContextChangedArgs(ItemInstance inst, string prop, object oldValue, object newValue)
		{
			Source = inst;
			Property = prop;
			OldValue = oldValue;
			NewValue = newValue;
		}
	}

	/// <summary>
	/// Проверка по Id объекта
	/// </summary>
	public class EqualsIdCondition : ConditionBase
	{
		/// <summary>
		/// Возвращает имя условия
		/// </summary>
		/// <returns></returns>
		public override string GetName()
		{
			return "Id";
		}

		/// <summary>
		/// Проверка
		/// </summary>
		/// <param name="contextItem">объект, для которого происходит управление</param>
		/// <param name="otherItem">объект, в отношении которого происходит управление</param>
		/// <returns></returns>
		protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
		{
			try
			{
				// LastMatch is cleared first, so it only describes a match found by this call.
				LastMatch = null;
				// A null Value is treated as an empty string, so under Contains any Id matches,
				// because every string contains "".
				if (Value == null)
					Value = "";

				string s = Value.ToString();
				ItemInstance i = this.GetItem(contextItem);
				// An item that cannot be resolved yields false, not the null used for errors.
				if (i == null)
					return false;
				string s1 = i.Id.ToString();

				// RegistrMatch keeps the comparison case-sensitive; otherwise both sides are
				// uppercased, so Id "ab12" Equal Value "AB12" gives true.
				if (RegistrMatch)
					return LastMatchCompare(_compareLogic, s1, s);
				return LastMatchCompare(_compareLogic, s1.ToUpper(), s.ToUpper());
			}
			catch
			{
				// Any exception during the check reports an undetermined result (null) instead of
				// propagating.
				return null;
			}
		}

		/// <summary>
		/// Delegates to Compare, and on a true result only records a LastMatch text built from the
		/// current _compareLogic and the Id, e.g. "Id Equal 42".
		/// </summary>
		public bool? LastMatchCompare(CompareLogic сompareLogic, string name, string value)
		{
			var k = Compare(сompareLogic, name, value);
			if (k.HasValue && k.Value)
				LastMatch = string.Format("Id {0} {1}", _compareLogic, name);

			return k;
		}

		/// <summary>
		/// Доступные виды сравнения
		/// </summary>
		/// <returns></returns>
		protected override CompareLogic[] GetAvailableCompares()
		{
			return new CompareLogic[]
			       	{
			       		CompareLogic.Contains,
			       		CompareLogic.Equal,
			       		CompareLogic.NotEqual
			       	};
		}

		/// <summary>
		/// Сравнение
		/// </summary>
		/// <param name="compareLogic"></param>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		protected bool? Compare(CompareLogic compareLogic, string obj1, string obj2)
		{
			switch (compareLogic)
			{
				case CompareLogic.Equal:
					return obj1 == obj2;
				case CompareLogic.NotEqual:
					return obj1 != obj2;
				case CompareLogic.Contains:
					// Tests whether the Id contains the value, not the reverse: Id "1234" with
					// value "23" gives true.
					return obj1.Contains(obj2);
				default:
					// Any compare logic outside the three handled ones never matches.
					return false;
			}
		}

		/// <summary>
		/// имя свойства, об изменении которого нужно уведомлять
		/// </summary>
		/// <returns></returns>
		public override string PropertyNameToNotify()
		{
			return Common.CommonProperties.Id.TypeName;
		}

		public override ConditionBase Clone()
		{
			return base.BaseClone();
		}
	}

	/// <summary>
	/// Условие выражения
	/// </summary>
	public class EqualsExpressionCondition : ConditionBase
	{
		/// <summary>
		/// Holds the lazily compiled lambda for the current Value and CheckDirection; null means it
		/// must be compiled again before use.
		/// </summary>
		private Delegate _compiledExpr;

		public override string GetName()
		{
			return Properties.Resources.EqualsExpressionCondition_GetName_Выражение;
		}

		protected override void SetValue(object value)
		{
			// The cached delegate was built from the old expression text, so it is dropped and
			// rebuilt on the next check.
			this._compiledExpr = null;
			base.SetValue(value);
		}

		public override CheckDirection CheckDirection
		{
			get { return this._checkDirection; }
			set
			{
				// The direction decides whether the lambda takes one parameter or two, so a cached
				// delegate of the other shape must not be reused.
				this._compiledExpr = null;
				base.CheckDirection = value;
			}
		}

		private bool? GetValue(ItemInstance contextItem, ItemInstance otherItem)
		{
			if (this._compiledExpr == null)
				Compile();
			if (this._compiledExpr == null)
				return null;

			bool result;
			// With Both, the two-parameter delegate gets the context and the other item through
			// DynamicInvoke; otherwise only the context item is passed through a typed Func call.
			if (_checkDirection == CheckDirection.Both)
				result = (bool)this._compiledExpr.DynamicInvoke(contextItem, otherItem);
			else
				result = ((Func<ItemInstance, bool>)_compiledExpr)(contextItem);
			return result;
		}

		private void Compile()
		{
			if (Value == null)
			{
				this._compiledExpr = null;
				return;
			}

			try
			{
				LambdaExpression expr;
				if (_checkDirection == CheckDirection.Both)
				{
					var parameters = new List<ParameterExpression>();
					parameters.Add(global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "ContextItem"));
					parameters.Add(global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "OtherItem"));
					// With Both, the expression text can name the parameters ContextItem and
					// OtherItem; the other branch parses a lambda with a single ItemInstance
					// parameter.
					expr = DynamicExpressionParser.ParseLambda(parameters.ToArray(), typeof(bool), Value.ToString());
				}
				else
					expr = DynamicExpressionParser.ParseLambda<ItemInstance, bool>(null, false, Value.ToString());
				this._compiledExpr = expr.Compile();
			}
			catch (Exception ex)
			{
				// After a parse or compile failure the text is logged and a constant-false lambda
				// of the same shape is cached, so later checks return false (true under NotEqual)
				// without parsing again.
				TimedTrace.WriteException(ex, Value.ToString());

				LambdaExpression expr;
				if (_checkDirection == CheckDirection.Both)
				{
					var parameters = new List<ParameterExpression>();
					parameters.Add(global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "ContextItem"));
					parameters.Add(global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "OtherItem"));
					expr = DynamicExpressionParser.ParseLambda(parameters.ToArray(), typeof(bool), "false");
				}
				else
					expr = DynamicExpressionParser.ParseLambda<ItemInstance, bool>(null, false, "false");
				this._compiledExpr = expr.Compile();
			}
		}

		protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
		{
			try
			{
				var item = GetItem(contextItem);
				// Only a resolvable target item lets the expression run; otherwise the result is
				// false.
				if (item == null)
					return false;

				var value = this.Value;
				if (value == null)
					return null;

				// GetValue compiles on first use; if the delegate call throws, the catch below
				// turns it into null.
				var res = GetValue(contextItem, otherItem);
				if (this._compareLogic == CompareLogic.NotEqual)
				{
					// NotEqual inverts the expression result; a null result stays null under the
					// lifted negation.
					return !res;
				}
				return res;
			}
			catch
			{
				return null;
			}
		}

		protected override CompareLogic[] GetAvailableCompares()
		{
			// Asking for the available compares resets a logic not offered here to Equal.
			if (_compareLogic != CompareLogic.Equal && _compareLogic != CompareLogic.NotEqual)
				CompareLogic = CompareLogic.Equal;
			return new CompareLogic[]
			       	{
				       	CompareLogic.Equal,
				       	CompareLogic.NotEqual
			       	};
		}

		public override ConditionBase Clone()
		{
			return base.BaseClone();
		}
	}

	/// <summary>
	/// Признак того, что свойство имеет значение только для чтения
	/// </summary>
	public class PropertyReadonlyCondition : ConditionBase
	{
		/// <summary>
		/// Свойство
		/// </summary>
		public String Property;

		/// <summary>
		/// Возвращает имя условия
		/// </summary>
		/// <returns></returns>
		public override String GetName()
		{
			return Properties.Resources.PropertyReadonlyCondition_GetName;
		}

		/// <summary>
		/// Проверка
		/// </summary>
		/// <param name="contextItem">объект, для которого происходит управление</param>
		/// <param name="otherItem">объект, в отношении которого происходит управление</param>
		/// <returns></returns>
		protected override Boolean? Check(ItemInstance contextItem, ItemInstance otherItem)
		{
			try
			{
				LastMatch = null;
				// As with the other conditions, an unresolvable item gives false and an exception
				// gives null.
				var item = GetItem(contextItem);
				if (item == null)
					return false;

				var returnValue = item.Properties.PropertiesPresenterObject.IsReadonly(this.Property);
				// LastMatch receives the property name only when the property is read-only, so a
				// false result leaves it null.
				if (returnValue)
					LastMatch = Property;
				return returnValue;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Доступные виды сравнения
		/// </summary>
		/// <returns></returns>
		protected override CompareLogic[] GetAvailableCompares()
		{
			return new CompareLogic[]
			       	{
			       		CompareLogic.Contains,
			       		CompareLogic.Equal,
			       		CompareLogic.NotEqual
			       	};
		}

		public override ConditionBase Clone()
		{
			return base.BaseClone();
		}
	}

	#endregion
}
