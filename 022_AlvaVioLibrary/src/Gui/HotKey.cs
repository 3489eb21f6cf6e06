using System.Text;
using System.Windows.Forms;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Сочетание горячих клавиш: клавиша и модификаторы (Ctrl, Shift, Alt).
	/// </summary>
	public class HotKey
	{
		public HotKey(Keys keyCode, Keys modifiers)
		{
			KeyCode = keyCode;
			Modifiers = modifiers & Keys.Modifiers;
		}

		public Keys KeyCode { get; private set; }

		public Keys Modifiers { get; private set; }

		/// <summary>
		/// Текст вида "Ctrl+Shift+F5".
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			if ((Modifiers & Keys.Control) != 0)
				sb.Append("Ctrl+");
			if ((Modifiers & Keys.Shift) != 0)
				sb.Append("Shift+");
			if ((Modifiers & Keys.Alt) != 0)
				sb.Append("Alt+");
			sb.Append(KeyCode);
			return sb.ToString();
		}

		public override bool Equals(object obj)
		{
			var other = obj as HotKey;
			return other != null && other.KeyCode == KeyCode && other.Modifiers == Modifiers;
		}

		public override int GetHashCode()
		{
			return (int) (KeyCode | Modifiers);
		}
	}

	public static class HotKeyHlp
	{
		public static HotKey FromKeyEventArgs(KeyEventArgs e)
		{
			return new HotKey(e.KeyCode, e.Modifiers);
		}
	}
}
