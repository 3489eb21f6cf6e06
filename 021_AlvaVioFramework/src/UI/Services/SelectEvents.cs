using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Параметры событий выделения визуала
    /// </summary>
    public class SelectEvents : EventArgs
    {
        //обработалось ли событие выделения визуала
        public bool Handled { get; set; }

        /// <summary>
        /// Установка следующего выделения
        /// </summary>
        public IEnumerable<ItemInstance> Selection { get; set; }

        /// <summary>
        /// Установка визуалов на которых необходимо выделение
        /// </summary>
        public IEnumerable<VisualInstance> Visuals { get; set; }

        /// <summary>
        /// Отвечает за замену выделения, добавление в выделение или вычитание из
        /// Выполняется согласно установленного с SelectType правила
        /// </summary>
        public SelectionTypes SelectType { get; set; }

        /// <summary>
        /// Устанавливает клавишу мыши которая зажата в момент того как пришло это сообщение
        /// </summary>
        public MouseButton ChangedButton { get; set; }

        /// <summary>
        /// Выделять или нет дочерние элементы
        /// </summary>
        public bool SelectOnlyRoot { get; set; }

        /// <summary>
        /// Конструктор для установки выделения, по умолчанию стоит следующее
        /// 1. Выделение на уровне текущего визуала (отображаемый объект)
        /// 2. Замена текущего выделения
        /// 3. Выделение по mouse left
        /// </summary>
        /// <param name="sel">Выделение</param>
        /// <param name="visuals">На каких визуалах проводить выделение</param>
        public SelectEvents(IEnumerable<ItemInstance> sel, IEnumerable<VisualInstance> visuals)
        {
            // Replace is the default, so the new selection discards the current one instead of
            // adding to it or subtracting from it.
            SelectType = SelectionTypes.Replace;
            Selection = sel;
            // Left button is the default when the caller gives none.
            ChangedButton = MouseButton.Left;
            // Null or empty sequences are stored as given; this class never checks them.
            Visuals = visuals;
        }

        /// <summary>
        /// Конструктор для установки выделения, по умолчанию стоит следующее
        /// 1. Выделение на уровне текущего визуала (отображаемый объект)
        /// 2. Выделение по mouse left
        /// </summary>
        /// <param name="sel">Выделение</param>
        /// <param name="selectionType">Способ выделения</param>
        /// <param name="visuals">На каких визуалах проводить выделение</param>
        public SelectEvents(IEnumerable<ItemInstance> sel, SelectionTypes selectionType, IEnumerable<VisualInstance> visuals)
        {
            // Same defaults as the two-argument form except the selection rule, which the caller
            // chooses.
            SelectType = selectionType;
            Selection = sel;
            ChangedButton = MouseButton.Left;
            Visuals = visuals;
        }

        /// <summary>
        /// Конструктор для установки выделения, по умолчанию стоит следующее
        /// 1. Выделение на уровне текущего визуала (отображаемый объект)
        /// </summary>
        /// <param name="sel">Выделение</param>
        /// <param name="selectionType">Способ выделения</param>
        /// <param name="changedButton">Какую клавишу мыши отдаст на обработку функции</param>
        /// <param name="visuals">На каких визуалах проводить выделение</param>
        public SelectEvents(IEnumerable<ItemInstance> sel, SelectionTypes selectionType, MouseButton changedButton, IEnumerable<VisualInstance> visuals)
        {
            // Every field comes from the caller; SelectOnlyRoot and Handled stay false until set.
            SelectType = selectionType;
            Selection = sel;
            ChangedButton = changedButton;
            Visuals = visuals;
        }
    }
}
