using System;
using System.Runtime.InteropServices;
using SelbeLiaLib;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Native component that creates the window for a tree item.
    /// </summary>
    [Guid("C0098A35-F13F-4C07-BE68-329713D52335"),
      ComImport,
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IItemWndCreator
    {
        /// <summary>
        /// Создает окно в указанном фрейме шелла и 
        /// возвращает хэндл окна в hshWindow. 
        /// </summary>
        /// <param name="hWndParent">Родительское окно для создаваемого. Обычно фрейм шелла.</param>
        /// <param name="pTreeObject">Компонента дерева, которая отвечает за отображение.</param>
        [PreserveSig]
        int ShowWindow([In]IntPtr hWndParent, [In]ITreeObject pTreeObject);

        /// <summary>
        /// Закрывает окно.
        /// </summary>
        void CloseWindow();
    }
}
