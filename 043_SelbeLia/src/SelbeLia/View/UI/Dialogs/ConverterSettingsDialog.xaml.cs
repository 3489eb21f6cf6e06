/*
 * Code-behind for a converter settings dialog and for a radio button that picks the converter
 * type. Checking a ConverterRadio reads its Content as a ConverterType, takes the item behind the
 * nearest ancestor ItemsControl and writes that type's pair of source and target interpolation
 * flags. For the Table type it then makes sure the item has interpolation points, seeding their
 * source values from the standard values of a point's source value type.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.Property;
using SelbeLia.View.Common;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.View.UI.Dialogs
{
  /// <summary>
  /// Диалог настройки конвертера свойства (ConverterSettingsDialog.xaml): вид преобразования и опорные точки
  /// элемента конвертера из DataContext.
  /// </summary>
  public partial class EditConverterDialog : UserControl
  {
    public EditConverterDialog()
    {
      InitializeComponent();
    }
  }

  public class ConverterRadio : RadioButton
  {
    public ConverterRadio()
    {
      Checked += ConverterRadio_Checked;
    }

    /// <summary>
    /// Flag pairs as source/target: Table false/false, Linear true/true, Interval true/false, No
    /// false/true.
    /// </summary>
    void ConverterRadio_Checked(object sender, RoutedEventArgs e)
    {
      var element = sender as FrameworkElement;
      // The item comes from the DataContext of the enclosing ItemsControl, not from the button's
      // own DataContext.
      var control = element.FindAncestor<ItemsControl>();
      var VisualInstance = control.DataContext as VisualInstance;
      switch ((ConverterType)Content)
      {
        case ConverterType.Table:
          VisualInstance.ItemInstance.SetProperty(ViewProperties.SourceInterpolated, false);
          VisualInstance.ItemInstance.SetProperty(ViewProperties.TargetInterpolated, false);
          // Runs after both flags are set to false, because CorrectPoints reads them back and
          // changes nothing unless both are false.
          CorrectPoints(VisualInstance.ItemInstance);
          break;
        case ConverterType.Linear:
          VisualInstance.ItemInstance.SetProperty(ViewProperties.SourceInterpolated, true);
          VisualInstance.ItemInstance.SetProperty(ViewProperties.TargetInterpolated, true);
          break;
        case ConverterType.Interval:
          VisualInstance.ItemInstance.SetProperty(ViewProperties.SourceInterpolated, true);
          VisualInstance.ItemInstance.SetProperty(ViewProperties.TargetInterpolated, false);
          break;
        case ConverterType.No:
          VisualInstance.ItemInstance.SetProperty(ViewProperties.SourceInterpolated, false);
          VisualInstance.ItemInstance.SetProperty(ViewProperties.TargetInterpolated, true);
          break;
      }
    }

    /// <summary>
    /// Inserts a new interpolation point under the item and, when value is not null, writes it
    /// through the ValueTypeService of the point's "Source" child; a missing child or service
    /// leaves the point without a value. The new point is returned either way.
    /// </summary>
    private ItemInstance AddPointAndSetSourceValue(ItemInstance ItemInstance, object value)
    {
      var newPoint = ItemInstance.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
      if (value != null)
      {
        var rsp = newPoint.FindChildBySubtypeName("Source");
        if (rsp != null)
        {
          var vts = rsp.GetService<ValueTypeService>();
          if (vts != null)
            vts.Value = value;
        }
      }
      return newPoint;
    }

    private void CorrectPoints(ItemInstance ItemInstance)
    {
      bool SourceInterpolated = ItemInstance.GetPropertyValue<bool>("Interpolation.SourceInterpolated");
      bool TargetInterpolated = ItemInstance.GetPropertyValue<bool>("Interpolation.TargetInterpolated");
      if (!SourceInterpolated && !TargetInterpolated)
      {
        if (ItemInstance.OrderedChilds.Count == 0)
        {
          // если пустой - добавляем 1 точку
          var newPoint = ItemInstance.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
        }
        // With exactly one point, an added point takes the first standard value and one more point
        // is added per further value: standard values A, B, C give the existing point plus points
        // A, B, C. With no standard values the added point keeps no source value; two or more
        // points are left as they are.
        if (ItemInstance.OrderedChilds.Count == 1)
        {
          var FirstPoint = AddPointAndSetSourceValue(ItemInstance, null);
          var source = FirstPoint.FindChildBySubtypeName("Source");
          if (source != null)
          {
            var vts = source.GetService<ValueTypeService>();
            if (vts != null)
            {
              var stdValues = vts.StandartValues;
              if (stdValues != null && stdValues.Count > 0)
              {
                vts.Value = stdValues.FirstOrDefault();
                for (int i = 1; i < stdValues.Count; i++)
                {
                  AddPointAndSetSourceValue(ItemInstance, stdValues[i]);
                }
              }
            }
          }
        }
      }
    }

  }
}
