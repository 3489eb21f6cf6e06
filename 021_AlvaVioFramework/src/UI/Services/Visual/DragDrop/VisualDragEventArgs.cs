/*
 * Holds the state of one drag step passed to drop targets: the dragged items in Data, the visuals
 * involved, key states and a position delegate. Targets such as DropTargetMoveService read Data
 * and set Effects to accept the drag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    /// <summary>
    /// Аргументы для обработки события VisualDragEventArgs.
    /// </summary>
    [DisplayName("Визуальный дроп")]
    [Description("Сервис визуального дроп")]
    public class VisualDragEventArgs :EventArgs
    {
        public ItemInstance[] Data { get; set; }
        public VisualInstance Original { get; set; }
        public VisualInstance InstanceDirectlyUnderMouse { get; set; }
        public DragDropEffects Effects {get; set;}
        public DragDropKeyStates KeyStates { get; set; }
        public bool Handled { get; set; }
        public GetPositionDelegate GetPosition { get; set; }
    }
}
