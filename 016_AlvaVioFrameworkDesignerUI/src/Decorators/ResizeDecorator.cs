namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using AlvaVio.Framework.Core;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Designer.UI.Thumbs;
    using AlvaVio.Framework.UI.Services;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для управления размером сущности
    /// </summary>
    public class ResizeDecorator : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Имя экземпляра описывающий <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.ResizeDecorator"/>
        /// </summary>
        private const string ResizeDecoratorName = "AlvaVio.Designer.ResizeDecorator";
        /// <summary>
        /// Имя подтипа экземпляра Xml-распределения контролов на форме 
        /// </summary>
        private const string DockPanelSubtype = "Panel.Dock"; // экземпляр описывающий сущность <see cref="T:SelbeLia.Controls.DockPanel"/>
        /// <summary>
        /// Имя экземпляра Экран
        /// </summary>
        private const string ScreenTypeName = "SelbeLia.View.Screen"; // экземпляр описывающий сущность <see cref="T:SelbeLia.View.Screen"/>
        /// <summary>
        /// Имя параметра расположения. Значения <see cref="T:SelbeLia.Controls.DockType"/>
        /// </summary>
        public const string DockTypeParameterRefName = "Designer.Layout.Dock";
        /// <summary>
        /// Описание параметра расположения. Значения <see cref="T:SelbeLia.Designer.UI.Thumbs.HookTypeDescription"/>
        /// </summary>
        private const string AnchorParameterRefName = "Anchor";

        /// <summary>
        /// Получение возможности управления размером сущности по вертикали
        /// </summary>
        public bool CanVerticalResize
        {
            // Inside a dock or screen, the last ordered sibling never resizes. Otherwise an Anchor
            // of UP or DOWN, or a missing or NONE anchor with Dock UP or DOWN, allows vertical
            // resizing.
            get
            {
                // Outside a dock panel or screen, vertical resizing is never restricted.
                if (IsInDock())
                {
                    var visual = DataContext as VisualInstance;
                    // A DataContext that is not a VisualInstance allows resizing.
                    if (visual == null) return true;
                    // получение сущности
                    if (visual.ItemInstance.SiblingIndex == visual.ItemInstance.Parent.OrderedChilds.Count - 1) return false;
                    // значение параметра Anchor
                    var anchvalue = visual.ItemInstance.GetPropertyValue<string>(AnchorParameterRefName);
                    // не указан или равен none
                    if (anchvalue == null || anchvalue.ToUpper() == "NONE")
                    {
                        if (visual.ItemInstance.GetPropertyValue<string>(DockTypeParameterRefName)?.ToUpper() == "UP" || visual.ItemInstance.GetPropertyValue<string>(DockTypeParameterRefName)?.ToUpper() == "DOWN")
                            return true;
                    }
                    else if (anchvalue.ToUpper() == "UP" || anchvalue.ToUpper() == "DOWN") return true;
                    // Any other dock or anchor value, such as left or right, blocks vertical
                    // resizing.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Получение возможности управления размером сущности по горизонтали
        /// </summary>
        public bool CanHorizontalResize
        {
            // Mirror of CanVerticalResize. For a docked element that is not the last sibling, with
            // no anchor and Dock "Up", vertical resizing is true and horizontal is false.
            get
            {
                // Outside a dock panel or screen, horizontal resizing is never restricted.
                if (IsInDock())
                {
                    var visual = DataContext as VisualInstance;
                    if (visual == null) return true;
                    // получение сущности
                    if (visual.ItemInstance.SiblingIndex == visual.ItemInstance.Parent.OrderedChilds.Count - 1) return false;
                    // значение параметра Anchor
                    var anchvalue = visual.ItemInstance.GetPropertyValue<string>(AnchorParameterRefName);
                    // не указан или равен none
                    if (anchvalue == null || anchvalue.ToUpper() == "NONE")
                    {
                        // With no anchor or NONE, a Dock of UP or DOWN fixes the width.
                        if (visual.ItemInstance.GetPropertyValue<string>(DockTypeParameterRefName)?.ToUpper() == "UP" || visual.ItemInstance.GetPropertyValue<string>(DockTypeParameterRefName)?.ToUpper() == "DOWN")
                            return false;
                    }
                    else if (anchvalue.ToUpper() == "UP" || anchvalue.ToUpper() == "DOWN") return false;
                    // Dock or anchor values other than UP or DOWN leave horizontal resizing
                    // allowed.
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Проверка сущности на нахождение в контейнере
        /// </summary>
        private bool IsInDock()
        {
            var visual = DataContext as VisualInstance;
            // Without a VisualInstance the element counts as free and is not restricted.
            if (visual == null) return false;
            // Метод получения сущности
            var itparent = visual.ItemInstance?.ParentsList.FirstOrDefault(c => c.SubTypeName == DockPanelSubtype);
            // Any ancestor of the "Panel.Dock" subtype counts, not only the direct parent.
            if (itparent != null) return true;
            var itscreenparent = visual.ItemInstance?.FindParent(ScreenTypeName, false);
            // A screen ancestor is treated like a dock, so its children get the same resize
            // limits.
            if (itscreenparent != null) return true;
            // Also reached when ItemInstance is null, because both lookups then yield null.
            return false;
        }

        /// <summary>
        /// Статический конструктор класса
        /// </summary>
        static ResizeDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the Control default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeDecorator),
                new FrameworkPropertyMetadata(typeof(ResizeDecorator)));
        }
        /// <summary>
        /// Событие, возникающее при изменении значения свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
