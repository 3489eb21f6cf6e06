using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using DragDropHlp = AlvaVio.Framework.Core.Services.Item.DragDrop.DragDropHlp;
using ItemDragEventArgs = AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    /// <summary>
    /// Приёмник перетаскивания элемента представления: перетаскиваемые на визуальный элемент элементы
    /// проекта предлагаются сервису перетаскивания его элемента проекта (DropTargetService ядра), который
    /// собирает команды сброса; при сбросе выполняется выбранная команда (или первая по порядку), затем
    /// поднимается Drop.
    /// </summary>
    [DisplayName("Сервис сброса перетаскиваемых элементов")]
    [ServiceDefinition(typeof(DropTargetServiceConfig))]
    public class DropTargetService : VisualService, IDisposable
    {
        private FrameworkElement _element;

        /// <summary>
        /// Сброс выполнен: аргументы несут выполненную команду
        /// </summary>
        public event DropEventHandler Drop;

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            var creator = VisualInstance.VisualCreator;
            if (creator == null)
                return;
            creator.VisualElementCreated += VisualCreator_VisualElementCreated;
            if (creator.IsElementCreated)
                Attach(creator.VisualElement as FrameworkElement);
        }

        void VisualCreator_VisualElementCreated(VisualInstance inst, VisualEventArgs e)
        {
            Attach(e.NewValue as FrameworkElement);
        }

        private void Attach(FrameworkElement element)
        {
            if (_element != null)
            {
                _element.DragOver -= Element_DragOver;
                _element.Drop -= Element_Drop;
            }
            _element = element;
            if (_element != null)
            {
                _element.AllowDrop = true;
                _element.DragOver += Element_DragOver;
                _element.Drop += Element_Drop;
            }
        }

        void Element_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            var obj = DragDropHlp.GetValidObject(e);
            if (obj == null)
                return;
            var args = new VisualDragEventArgs { Data = obj.Context, Original = obj.Original, KeyStates = e.KeyStates, GetPosition = e.GetPosition, InstanceDirectlyUnderMouse = EditorHelper.VisualInstance(e.OriginalSource) };
            OnDragOver(sender, args);
            e.Effects = args.Effects;
            e.Handled = true;
        }

        void Element_Drop(object sender, System.Windows.DragEventArgs e)
        {
            var obj = DragDropHlp.GetValidObject(e);
            if (obj == null)
                return;
            var args = new VisualDropEventArgs { Data = obj.Context, Original = obj.Original, KeyStates = e.KeyStates, GetPosition = e.GetPosition, InstanceDirectlyUnderMouse = EditorHelper.VisualInstance(e.OriginalSource) };
            OnDrop(sender, args);
            e.Handled = true;
        }

        /// <summary>
        /// Перетаскивание над элементом: допустимые эффекты - в e.Effects
        /// </summary>
        public void OnDragOver(object sender, VisualDragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            ProcessDragOver(sender, e);
        }

        /// <summary>
        /// Эффекты, которые предлагают команды сброса элемента проекта; без команд сброс запрещён
        /// </summary>
        public virtual void ProcessDragOver(object sender, VisualDragEventArgs e)
        {
            var args = GetDropCommands(e);
            if (args.Commands.Count > 0)
                e.Effects = args.Effects == 0 ? DragDropEffects.All : (DragDropEffects)(int)args.Effects;
        }

        /// <summary>
        /// Сброс: выполняется команда из e.Command, без неё - первая по порядку из команд сброса
        /// элемента проекта; после неё поднимаются Drop и PostDrop элемента проекта
        /// </summary>
        public virtual void OnDrop(object sender, VisualDropEventArgs e)
        {
            if (e.Data == null || e.Data.Length == 0)
                return;
            var args = GetDropCommands(e);
            if (e.Command == null)
                e.Command = args.Commands.OrderBy(c => c.Command.Order).FirstOrDefault();
            if (e.Command == null)
                return;
            var result = ItemCommandsPresenterService.ExecuteCommand(e.Command.Processor, e.Command.Command.CommandName, e.Command.Parameter);
            // Обработчики Drop (размещение в точке сброса, доступ переменной, порядок) получают созданные командой элементы
            var items = result as IEnumerable<ItemInstance> ?? (result is ItemInstance item ? new[] { item } : null);
            if (items != null && items.Any())
                e.Data = items.ToArray();
            Drop?.Invoke(Instance, e);
            VisualInstance.ItemInstance?.DropTargetService?.OnPostDrop(args);
        }

        /// <summary>
        /// Команды сброса, которые собирает сервис перетаскивания элемента проекта
        /// </summary>
        private ItemDragEventArgs GetDropCommands(VisualDragEventArgs e)
        {
            var item = VisualInstance.ItemInstance;
            var args = new ItemDragEventArgs { Data = e.Data, Item = item, InstanceDirectlyUnderMouse = e.InstanceDirectlyUnderMouse };
            item?.DropTargetService?.OnDragOver(this, args);
            return args;
        }

        public void Dispose()
        {
            if (VisualInstance?.VisualCreator != null)
                VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            Attach(null);
        }
    }
}
