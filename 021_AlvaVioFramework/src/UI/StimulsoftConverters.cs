/*
 * Converters for drawing shapes and editing grouped property values. StringToGeometryConverter
 * turns a shape name or path text into a Geometry in a unit box. Conv scales a given Geometry to
 * an element's width and height minus a border on each side. StringToDashConverter maps a line
 * style name to a dash pattern. GroupValueConverter shows one value for several selected items
 * only when all of them agree. It writes an edited value to all of them inside one undo
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Alvavio.PropertyGrid.Props;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI
{
	public class StringToGeometryConverter : IMultiValueConverter
	{
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			// A missing, unset or null first value skips the switch and falls through to the
			// rectangle.
			if (values.Length > 0)
				if (values[0] != DependencyProperty.UnsetValue)
					if (values[0] != null)
						try
						{
							// Upper-casing makes the names case-insensitive, but it also turns
							// relative path commands into absolute ones, so "l 1,1" parses as "L
							// 1,1".
							var val = values[0].ToString().ToUpper();
							switch (val){
								case "OVAL":
									// A circle centred at (1,1) with radius 1 fills the box from
									// (0,0) to (2,2).
									return new EllipseGeometry() { Center = new Point(1, 1), RadiusX = 1, RadiusY = 1 };
								case "RECT":
									// "RECT" leaves the switch and falls through to the rectangle
									// branch below.
									break;
								default: {
									// Each path is forced to start at the origin; for example "L
									// 1,0 L 1,1 Z" becomes "M 0,0L 1,0 L 1,1 Z".
									string value = "M 0,0" + val;
									Geometry geometry = Geometry.Parse(value);
									return geometry;
								}
							}
							
						}
						catch
						{
							// Path text that does not parse leaves the target unchanged instead of
							// raising a binding error.
							return Binding.DoNothing;
						}

			// The corner value must be a boxed double; an int or a string skips rounding.
			if (values.Length > 1 && values[1] is double)
			{
				// The corner radius is the second value divided by 200, so 50 rounds the unit
				// rectangle's corners by 0.25.
				return new RectangleGeometry(new Rect(0, 0, 1, 1), (double)values[1] / 200, (double)values[1] / 200);
			}
			return new RectangleGeometry(new Rect(0, 0, 1, 1));
		}

        #endregion
        #region IMultiValueConverter Members

        public object[] ConvertBack(object value, Type[] targetTypes,
			object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

        #endregion
    }
	public class StringToDashConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
				if (value != DependencyProperty.UnsetValue)
					switch (value.ToString().ToUpper())
					{
						case "SOLID":
							// An empty dash array draws a solid stroke.
							return new DoubleCollection();
						case "DASH":
							// Dash lengths are in multiples of the stroke thickness: 5 on, 5 off.
							return new DoubleCollection(new List<double>() { 5, 5 });
						case "DOT":
							return new DoubleCollection(new List<double>() { 1, 2 });
						default:
							// Any other name gives zero-length dashes two thicknesses apart.
							return new DoubleCollection(new List<double>() { 0, 2 });

					}
			return new DoubleCollection();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The DoubleCollection is returned as it is, not mapped back to a style name.
			return value;
		}

		#endregion
	}
	public class Conv : IMultiValueConverter
	{
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			// The expected values are the geometry, target width, target height and border
			// thickness, in that order.
			if (values.Length < 4)
				return Binding.DoNothing;
			if (values[0] == DependencyProperty.UnsetValue)
				return Binding.DoNothing;
			if (values[0] == null)
				return Binding.DoNothing;
			var newGeom = values[0] as Geometry;
			if (newGeom == null)
				return Binding.DoNothing;

			var newGeo = newGeom;

			// The casts throw when width, height or border is not a boxed double. A zero width or
			// height returns the geometry unscaled.
			if ((double)values[1] != 0 && (double)values[2] != 0)
			{
				// The source geometry is cloned so that setting Transform does not change a shared
				// or frozen instance.
				newGeo = newGeom.Clone();
				// The scale fits the geometry's bounds to the size less the border on both sides;
				// for example width 100, border 2 and bounds width 1 give a factor of 96.
				double width = ((double)values[1] - (double)values[3] * 2) / newGeo.Bounds.Width;
				double height = ((double)values[2] - (double)values[3] * 2) / newGeo.Bounds.Height;

				newGeo.Transform = new ScaleTransform(width, height);

			}
			return newGeo;
		}

        #endregion
        #region IMultiValueConverter Members

        public object[] ConvertBack(object value, Type[] targetTypes,
			object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

        #endregion
    }
	/// <summary>
	/// The converter parameter is the descriptor collection of the selected items, and each
	/// descriptor wraps one item's property.
	/// </summary>
	public class GroupValueConverter : IValueConverter
	{
	    #region IValueConverter Members

		public object Convert(object value, Type targetType,
	object parameter, System.Globalization.CultureInfo culture)
		{
			AlvavioPropertyGridPropDescriptorCollection props = parameter as AlvavioPropertyGridPropDescriptorCollection;

            // With no collection or a single item, the value passes through unchanged.
            if (props == null || props.Count == 1)
            {
                return value;
            }

            // Null and empty string count as equal, so a null on one item and "" on another still
            // show as one shared value.
            if (value == null)
            {
                value = string.Empty;
            }
			foreach (var d in props.OfType<AlvavioPropertyGridPropertyDescriptor>())
			{
				object cval = ((AlvavioWrappedPropertyDescriptor)d.PropertyDescriptor).Wrap.Value;

		
                if (cval == null)
                {
                    cval = string.Empty;
                }


                // Values are compared as text, so 1 and "1" match; the first mismatch returns
                // null, leaving the editor blank for a mixed selection.
                if (cval.ToString() != value.ToString())
				{
					return null;
				}
			}
			return value;
		}

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }
            AlvavioPropertyGridPropDescriptorCollection props = parameter as AlvavioPropertyGridPropDescriptorCollection;
            // With one item or none, the value goes straight to the source binding.
            if (props == null || props.Count <= 1)
            {
                return value;
            }

            var instances = props.OfType<AlvavioPropertyGridPropertyDescriptor>().Select(d => ((AlvavioWrappedPropertyDescriptor)d.PropertyDescriptor).Wrap.Instance);
            var descriptors = instances as ItemInstance[] ?? instances.ToArray();
            var instance = descriptors.FirstOrDefault();
            // When the first descriptor has no instance, no undo service can be found, so every
            // value is set without a transaction.
            if (instance == null)
            {
                foreach (var descriptor in props.OfType<AlvavioPropertyGridPropertyDescriptor>())
                {
                    ((AlvavioWrappedPropertyDescriptor)descriptor.PropertyDescriptor).Wrap.Value = value;
                }
                return Binding.DoNothing;
            }

            var propName = props.FirstOrDefault().DisplayName;
            // The undo message is formatted with the new value, the property's display name and
            // the number of items.
            var msg = string.Format(Resources.GroupValueConverter_ConvertBack_Установить_значение__0__свойству__1__для__2__элементов, value, propName, descriptors.Count());

            // The action manager comes from the first instance, and all writes share one
            // transaction so a single undo reverts every item.
            using (var tran = instance.FindService<AlvaVio.Framework.Core.Services.Project.UndoRedo.ActionManager>(true).CreateTransaction(msg))
            {
                foreach (var d in props.OfType<AlvavioPropertyGridPropertyDescriptor>().Reverse())
                {
                    ((AlvavioWrappedPropertyDescriptor)d.PropertyDescriptor).Wrap.Value = value;
                }
                tran.Commit();
            }
            // DoNothing stops the binding from writing the source again, because the descriptors
            // have already been set.
            return Binding.DoNothing;
        }
		#endregion
	}
}
