using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLia.Hlp;

namespace FB.TreeStruct.ComputerTypes
{
	/// <summary>Интерфейс хост-объекта компьютера.</summary>
	/// <remarks>Компьютер может быть только в одном экземпляре в проекте. Поэтому можно сделать его статичным.</remarks>
    [ComVisible(true)]
    [Guid("3B3B23D2-F53D-42cd-845C-7B9338B80549")]    
    public class ComputerHostObject : CompositeHostObject
    {
        #region Методы

		/// <summary>Создает экземпляр класса ComputeHostObject.</summary>
        public ComputerHostObject()
        {
            // Uses the first registered type of kind Computer; the project is assumed to have a
            // single computer.
            ItemType type =
                (ItemType)CollectionUtils.GetFirstElem(ConfigManager.Instance.GetItemsByKind(ItemKind.Computer));

            // The cast requires the Computer type to create a CompositeInstance, which
            // ComputerType does.
            Instance = (CompositeInstance)type.CreateInstance();
        }

        #endregion
    }
}
