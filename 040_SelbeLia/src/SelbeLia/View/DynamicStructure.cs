/*
 * Bundles a framework element, a property name, and a value converter plus its parameter.
 */
using System.Windows;
using System.Windows.Data;

namespace SelbeLia.View
{
	public class DynamicStructure
	{
		public FrameworkElement Context;
		public string PropertyName;
		public IValueConverter OriginalConverter;
		public object OriginalParameter;
	}
}
