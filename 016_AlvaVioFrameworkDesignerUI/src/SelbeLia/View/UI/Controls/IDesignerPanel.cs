namespace SelbeLia.View.UI.Controls
{
	/// <summary>
	/// Элемент, сам являющийся панелью редактора: ArrangeService берет его, а не содержимое
	/// прокрутки, как панель для координат мыши и границ размещения.
	/// </summary>
	public interface IDesignerPanel
	{
	}
}
