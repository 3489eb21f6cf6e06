using System.Windows.Forms;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Элемент управления для перехвата и записи нажатия клавиш.
	/// </summary>
	public class EnterShortCutBox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// Событие изменения свойства HotKey.
		/// </summary>
        public event HotKeyChangedDelegate HotKeyChanged;
		/// <summary>
		/// Текущее сочетание горячих клавиш
		/// </summary>
		private HotKey _hotKey;
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public EnterShortCutBox()
		{
			Text = string.Empty;	//Очищаем текст.
            ReadOnly = true;		//Запрещаем вводить что-либо вручную.
            BackColor = SystemColors.Window;	//Задаём фон как у редактируемого поля.
		}

		/// <summary>
		/// Обработчик события нажатия клавиши.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			//Значения, которые не интересуют задавать.
			if(e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Alt || e.KeyCode == Keys.Menu)
			{
				// Pressing a modifier alone does not change the stored hot key, so the combination
				// is only recorded when a non-modifier key arrives.
				base.OnKeyDown(e);
				return;
			}
			//Получить текущее комбинацию клавиш из события.
			HotKey = HotKeyHlp.FromKeyEventArgs(e);
			// The setter already refreshes the text, so this second call only repeats it.
			UpdateView();
		}

		/// <summary>
		/// Текущая комбинация горячих клавиш.
		/// </summary>
		public HotKey HotKey
		{
			get
			{
				return _hotKey;
			}

			set
			{
				_hotKey = value;
				UpdateView();
                // The event fires on every assignment, even when the value is unchanged or null.
                if (HotKeyChanged != null)
                    HotKeyChanged(this, new HotKeyChangedArgs(value));
			}
		}

		/// <summary>
		/// Обновляет содержимое окна.
		/// </summary>
		public void UpdateView()
		{
			// ReadOnly is lifted while the text is set and turned back on so manual typing stays
			// blocked.
			ReadOnly = false;

			var s = string.Empty;
			// A null hot key shows an empty box.
			if (_hotKey != null)			
                s = _hotKey.ToString();

			Text = s;
			ReadOnly = true;
		}
	}
}
