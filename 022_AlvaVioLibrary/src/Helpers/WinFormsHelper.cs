using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlvaVio.Library.Helpers
{
    /// <summary>
    /// Операции с экраном WinForms и команды правки в поле ввода сетки свойств WinForms, когда фокус в нём
    /// </summary>
    public static class WinFormsHelper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// Поле ввода, в котором фокус, если оно лежит в сетке свойств WinForms; иначе null
        /// </summary>
        private static TextBoxBase FocusedPropertyGridTextBox()
        {
            var textBox = Control.FromChildHandle(GetFocus()) as TextBoxBase;
            for (var parent = textBox?.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is PropertyGrid)
                    return textBox;
            }
            return null;
        }

        public static bool CanCopyInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            return textBox != null && textBox.SelectionLength > 0;
        }

        public static bool CanCutPasteInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            return textBox != null && !textBox.ReadOnly;
        }

        public static bool CanDeleteInPropertyGrid()
        {
            return CanCutPasteInPropertyGrid();
        }

        /// <summary>
        /// Копирует выделенный текст поля ввода сетки свойств; false - фокус не в сетке свойств
        /// </summary>
        public static bool CopyInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            textBox?.Copy();
            return textBox != null;
        }

        public static bool CutInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            textBox?.Cut();
            return textBox != null;
        }

        public static bool PasteInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            textBox?.Paste();
            return textBox != null;
        }

        /// <summary>
        /// Удаляет выделенный текст поля ввода сетки свойств (без выделения - символ за кареткой)
        /// </summary>
        public static bool DeleteInPropertyGrid()
        {
            var textBox = FocusedPropertyGridTextBox();
            if (textBox == null)
                return false;
            if (textBox.SelectionLength == 0 && textBox.SelectionStart < textBox.TextLength)
                textBox.SelectionLength = 1;
            textBox.SelectedText = "";
            return true;
        }

        /// <summary>
        /// Снимок каждого экрана в файл screen&lt;n&gt;.png каталога folder
        /// </summary>
        public static void TakeScreenshoot(string folder)
        {
            var screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                var bounds = screens[i].Bounds;
                using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                        graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    bitmap.Save(Path.Combine(folder, "screen" + i + ".png"), ImageFormat.Png);
                }
            }
        }
    }
}
