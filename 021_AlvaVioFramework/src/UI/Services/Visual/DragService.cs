using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Library.Persistence;
using DragDropObject = AlvaVio.Framework.Core.Services.Item.DragDrop.DragDropObject;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Источник перетаскивания: нажатие кнопки мыши на визуальном элементе и сдвиг дальше системного
    /// порога начинают перенос элемента проекта этого визуала (DragDropObject, который читает
    /// DropTargetService приёмника). Элемент хранится как object: тип грузится и там, где нет WPF.
    /// </summary>
    [DisplayName("Сервис перетаскивания элементов")]
    [ServiceDefinition(typeof(DragServiceConfig))]
    public class DragService : VisualService, IDisposable
    {
        /// <summary>
        /// Идёт перетаскивание: пока оно не кончилось, второе не начинается
        /// </summary>
        public static bool DragExecuting { get; set; }

        /// <summary>
        /// Перетаскивание левой кнопкой
        /// </summary>
        public static bool LeftButtonDrag { get; set; }

        /// <summary>
        /// Перетаскивание правой кнопкой
        /// </summary>
        public static bool RightButtonDrag { get; set; }

        private object _element;
        private bool _pressed;
        private double _startX, _startY;

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            var creator = VisualInstance.VisualCreator;
            if (creator == null)
                return;
            creator.VisualElementCreated += VisualCreator_VisualElementCreated;
            if (creator.IsElementCreated && creator.VisualElement is DependencyObject)
                Attach(creator.VisualElement);
        }

        void VisualCreator_VisualElementCreated(VisualInstance inst, VisualEventArgs e)
        {
            // Методы, называющие типы WPF (PresentationCore), вызываются только для элемента WPF
            if (_element != null)
                Detach();
            if (e.NewValue is DependencyObject)
                Attach(e.NewValue);
        }

        private void Attach(object element)
        {
            var ui = element as UIElement;
            _element = ui;
            if (ui == null)
                return;
            ui.PreviewMouseDown += Element_PreviewMouseDown;
            ui.MouseMove += Element_MouseMove;
        }

        private void Detach()
        {
            var ui = (UIElement)_element;
            ui.PreviewMouseDown -= Element_PreviewMouseDown;
            ui.MouseMove -= Element_MouseMove;
            _element = null;
        }

        void Element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var pos = e.GetPosition((IInputElement)_element);
            _startX = pos.X;
            _startY = pos.Y;
            _pressed = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right;
        }

        /// <summary>
        /// Перенос начинает самый вложенный визуал под мышью: событие всплывает и после переноса
        /// помечается обработанным
        /// </summary>
        void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
                _pressed = false;
            if (!_pressed || DragExecuting || e.Handled)
                return;
            var pos = e.GetPosition((IInputElement)_element);
            if (Math.Abs(pos.X - _startX) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(pos.Y - _startY) < SystemParameters.MinimumVerticalDragDistance)
                return;
            _pressed = false;
            e.Handled = true;
            StartDrag();
        }

        /// <summary>
        /// Переносит элемент проекта визуала; возвращается после сброса или отмены
        /// </summary>
        public void StartDrag()
        {
            var item = VisualInstance.ItemInstance;
            if (item == null || _element == null)
                return;
            var obj = new DragDropObject { Context = new[] { item }, Original = VisualInstance };
            DragExecuting = true;
            LeftButtonDrag = Mouse.LeftButton == MouseButtonState.Pressed;
            RightButtonDrag = Mouse.RightButton == MouseButtonState.Pressed;
            try
            {
                System.Windows.DragDrop.DoDragDrop((DependencyObject)_element, obj, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
            finally
            {
                DragExecuting = false;
                obj.Dispose();
            }
        }

        public void Dispose()
        {
            if (VisualInstance?.VisualCreator != null)
                VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            if (_element != null)
                Detach();
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistDragServiceConfig))]
    public class DragServiceConfig : VisualServiceConfig
    {
    }
}
