/*
 * Configures grids from property metadata for two UI toolkits. DataGridHlp builds a WinForms
 * DataGridTableStyle: each property carrying ShowInDataGridAttribute becomes a column whose kind,
 * header, alignment and width come from its type and attributes, and the style replaces any
 * existing ones before the data source is rebound. Its width and EndEdit helpers work on the first
 * table style, so AttachDataSource must run before them. DataGridWpfHlp holds handlers for WPF
 * DataGrid auto-generation that drop hidden or unnamed properties, set headers, tooltips, icons
 * and width limits, and lock the first column.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Library.Attributes;
using DataGrid = System.Windows.Forms.DataGrid;

namespace AlvaVio.Library.Types
{
    /// <summary> Помощник при работе с датагрид </summary>
    public class DataGridHlp
    {
        private DataGrid _grid;
        private Type _type;

        public DataGridHlp(Type type, DataGrid grid)
        {
            _type = type;
            _grid = grid;
        }

        /// <summary> Вывод значений на датагрид</summary>
        public void AttachDataSource(object value)
        {
            // Uses every property of the type given to the constructor.
            AttachDataSource(value, TypeDescriptor.GetProperties(_type));
        }

        /// <summary> Вывод значений на датагрид</summary>
        public void AttachDataSource(object value, PropertyDescriptorCollection properies)
        {
            //Создаем для нашей коллекции свой собственный TableStyle
            DataGridTableStyle tablestyle = new DataGridTableStyle();
            // The style is keyed by the runtime type name of the object being bound, for example
            // "ArrayList".
            tablestyle.MappingName = value.GetType().Name;

            foreach (PropertyDescriptor propertyInfo in properies)
            {
                //показывать ли в списке
                bool browsable = false;
                // A property is shown only when it carries ShowInDataGridAttribute; other
                // attributes do not decide visibility here.
                foreach (Attribute attr in propertyInfo.Attributes)
                {
                    if (attr is ShowInDataGridAttribute)
                    {
                        browsable = true;
                        break;
                    }
                }

                if (browsable)
                {
                    //наименование колонки в списке
                    DataGridColumnStyle column = CreateDataGridColumn(propertyInfo);
                    column.HeaderText = GetHeaderText(propertyInfo);
                    column.MappingName = propertyInfo.Name;
                    // Mirrors the descriptor, though a DataGridComboBoxColumn ignores this and
                    // stays editable.
                    column.ReadOnly = propertyInfo.IsReadOnly;
                    column.Alignment = ColumnHorizontalAlignmentAttribute.GetAllignment(propertyInfo);

                    // An explicit positive width wins; otherwise bool columns get 40 pixels and
                    // the rest keep the style's default.
                    int width = ColumnWidthAttribute.GetWidth(propertyInfo);
                    if (width > 0)
                        column.Width = width;
                    else if (propertyInfo.PropertyType == typeof(bool))
                        column.Width = 40;

                    tablestyle.GridColumnStyles.Add(column);
                }
            }

            //очищаем коллекцию (на всякий случай)
            _grid.TableStyles.Clear();

            //Добавляем наш стиль в коллекцию
            _grid.TableStyles.Add(tablestyle);

            //Связываем DataGrid с нашей коллекцией
            _grid.DataSource = null;
            // Clearing to null first makes the grid bind again with the new table style even when
            // the same object is passed.
            _grid.DataSource = value;
        }

        /// <summary>
        /// Overridable hook; by default the column kind comes from PinValueType for the property's
        /// type.
        /// </summary>
        public virtual DataGridColumnStyle CreateDataGridColumn(PropertyDescriptor propInfo)
        {
            PinValueType pt = PinValueType.CreateType(propInfo.PropertyType);
            return pt.CreateDataGridColumn();
        }

        public virtual string GetHeaderText(PropertyDescriptor propInfo)
        {
            return DisplayNameAttributeHlp.GetName(propInfo);
        }

        public void ArrangeColumnWidths()
        {
            ArrangeColumnWidths(_grid.TableStyles[0]);
        }

        public void ArrangeColumnWidths(DataGridTableStyle tablestyle)
        {
            int colCount = tablestyle.GridColumnStyles.Count;
            // A 500-pixel grid with a 17-pixel scrollbar and 4 columns leaves 500 − 17 − 4 = 479,
            // so each column gets 119 after integer division.
            int width = _grid.Width - SystemInformation.VerticalScrollBarWidth - colCount;
            int colWidth = width / colCount;
            foreach (DataGridColumnStyle col in tablestyle.GridColumnStyles)
            {
                col.Width = colWidth;
            }
        }

        public static void EndEdit(DataGrid grid)
        {
            // Ends the edit in the current cell, with the column taken from the first table style;
            // false means the change is kept, not aborted.
            grid.EndEdit(grid.TableStyles[0].GridColumnStyles[grid.CurrentCell.ColumnNumber], grid.CurrentRowIndex, false);
        }

        public void EndEdit()
        {
            DataGridHlp.EndEdit(_grid);
        }
    }

    /// <summary> Расширения DataGridHlp для WPF.</summary>
    public static class DataGridWpfHlp
    {
        /// <summary>Автосоздание столбцов.</summary>
        public static void OnAutoGeneratedColumns(System.Windows.Controls.DataGrid dataGrid)
        {
            if (dataGrid.Columns.Count < 1)
            {
                return; // несуществующие столбцы настраивать нечего
            }

            // первый столбец - наименование пина
            DataGridColumn nameColumn = dataGrid.Columns[0];
            // The first column holds names and cannot be edited.
            nameColumn.IsReadOnly = true;

            // A Style based on the existing one keeps its setters while adding left alignment.
            Style nameCellStyle = nameColumn.CellStyle != null
                                      ? new Style(typeof (System.Windows.Controls.DataGridCell), nameColumn.CellStyle)
                                      : new Style(typeof (System.Windows.Controls.DataGridCell));
            if (!nameCellStyle.IsSealed)
            {
                nameCellStyle.Setters.Add(
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left));

                nameColumn.CellStyle = nameCellStyle;
            }
        }

        /// <summary>Автоматическое создание столбца.</summary>
        public static void OnAutoGeneratingColumn(System.Windows.Controls.DataGrid dataGrid, DataGridAutoGeneratingColumnEventArgs e)
        {
            // видим ли пин
            if (!AttributeHlp.GetBrowsableAttributeValue(e.PropertyDescriptor))
            {
                // Cancelling drops the column entirely; properties without a display name are
                // dropped the same way.
                e.Cancel = true;
                return;
            }

            // название пина
            string displayName = AttributeHlp.GetDisplayNameAttributeValue(e.PropertyDescriptor);
            if (string.IsNullOrEmpty(displayName))
            {
                e.Cancel = true;
                return;
            }

            e.Column.Header = displayName;

            // настройки стиля
            Style headerStyle = e.Column.HeaderStyle != null
                                    ? new Style(typeof (System.Windows.Controls.Primitives.DataGridColumnHeader), e.Column.HeaderStyle)
                                    : new Style(typeof (System.Windows.Controls.Primitives.DataGridColumnHeader));

            if (!headerStyle.IsSealed)
            {
                // описание пина
                string descriptionValue = AttributeHlp.GetDescriptionAttributeValue(e.PropertyDescriptor);
                if (!string.IsNullOrEmpty(descriptionValue))
                {
                    headerStyle.Setters.Add(
                        new Setter(FrameworkElement.ToolTipProperty, descriptionValue));
                }

                // размер шрифта
                headerStyle.Setters.Add(
                    new Setter(TextBlock.FontSizeProperty, 13.0));

                // заголовок по центру
                headerStyle.Setters.Add(
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center));
                headerStyle.Setters.Add(
                    new Setter(System.Windows.Controls.Control.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Stretch));

                // применение
                if (e.Column.HeaderStyle == null)
                {
                    e.Column.HeaderStyle = headerStyle;
                }
            }

            // иконка пина
            IconAttribute iconValue = AttributeHlp.GetAttribute<IconAttribute>(e.PropertyDescriptor);
            // When the icon has a name and its image loads, the header template shows only that
            // image, without the display name text.
            if (!string.IsNullOrEmpty(iconValue == null ? null : iconValue.Name))
            {
                ImageSource imageSource = iconValue.GetImageSource(true);
                if (imageSource != null)
                {
                    DataTemplate dataTemplate = new DataTemplate(typeof (Image));

                    FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof (Image));
                    imageFactory.SetValue(Image.SourceProperty, imageSource);

                    dataTemplate.VisualTree = imageFactory;

                    e.Column.HeaderTemplate = dataTemplate;
                }
            }

            // ширина столбца
            WidthAttribute widthValue = AttributeHlp.GetAttribute<WidthAttribute>(e.PropertyDescriptor);
            if (widthValue != null)
            {
                // Only the limits are set; the width itself is left to the grid.
                e.Column.MinWidth = widthValue.MinWidth;
                e.Column.MaxWidth = widthValue.MaxWidth;
            }
        }
    }
}
