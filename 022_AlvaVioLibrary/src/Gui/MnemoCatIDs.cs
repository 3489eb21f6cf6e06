/*
 * Holds GUID strings without braces that identify categories of mnemonic-scheme elements. As const
 * fields, they are compiled into the code that uses them.
 */
using AlvaVio.Library.Windows;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Уникальные идентификаторы категории элементов мнемосхемы
	/// </summary>
	public class MnemoCatIDs
	{
		/// <summary>
		/// The hex digits in these strings mix upper and lower case. GUID parsing ignores case, but
		/// a plain string comparison does not.
		/// </summary>
		public const string DialogElements = "C75DA960-E1C8-11D4-9D92-BC609CB19301";
		public const string MixedMedia = "FC0E7A80-FA97-11d4-9D92-912ED227D61B";
		public const string Control = "FC0E7A81-FA97-11d4-9D92-912ED227D61B";
		public const string Sensors = "82305896-1394-4B74-96C8-3003AF8966E9";
		public const string GraphicPrimitive = "390CCC80-9464-11D3-AC66-000000000000";
		public const string ThreeDimensionalElements  = "390CCC81-9464-11D3-AC66-000000000000";
		public const string Windows = "323E570C-1EAA-432F-88DB-344BC38287E6";

        public const string Indicators = "5E865D1F-5F0E-4751-9DB7-915098533E50";
    }
}
