using System.Collections;

namespace FB.TreeStruct.Properties.Comparies
{
	/// <summary>Компаратор конфигурации свойства с типом свойства.</summary>
	public class InstanceToTypeComparer : IComparer
	{
		#region IComparer Members

		/// <summary>Сравнивает: экземпляр (1-й) с типом (2-й).</summary>
		/// <param name="x">1-й объект для сравнения</param>
		/// <param name="y">2-й объект для сравнения</param>
		/// <returns>Результат сравнения.</returns>
		public int Compare(object x, object y)
		{
			// Orders a property instance against a property type by PropID, so it can search a
			// sorted type list for an instance's type.
			return ((PropertyInstance)x).PropID - ((PropertyType)y).PropID;
		}
		#endregion
	}

	/// <summary>Компаратор конфигураций свойств по идентификаторам.</summary>
	public class PropertyInstanceComparer : IComparer
	{
		#region IComparer Members

		/// <summary>Сравнивает конфигурации свойств по идентификаторам.</summary>
		/// <param name="x">1-й объект для сравнения</param>
		/// <param name="y">2-й объект для сравнения</param>
		/// <returns>Результат сравнения.</returns>
		public int Compare(object x, object y)
		{
			// Subtraction gives the sign of the order; this holds only while the difference of two
			// IDs fits in int.
			return ((PropertyInstance)x).PropID - ((PropertyInstance)y).PropID;
		}
		#endregion
	}

	/// <summary>Компаратор типов свойств по идентификаторам.</summary>
	public class PropertyTypeComparer : IComparer
	{
		#region IComparer Members

		/// <summary>Сравнивает типы свойств по идентификаторам.</summary>
		/// <param name="x">1-й объект для сравнения</param>
		/// <param name="y">2-й объект для сравнения</param>
		/// <returns>Результат сравнения.</returns>
		public int Compare(object x, object y)
		{
			// Equal PropID values compare as 0, so two types with the same ID cannot be told apart
			// by this comparer.
			return ((PropertyType)x).PropID - ((PropertyType)y).PropID;
		}
		#endregion
	}
}
