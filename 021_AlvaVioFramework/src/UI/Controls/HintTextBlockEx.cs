using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Only a separate style key for its own default style; colour handling comes from TextBlockEx.
    /// </summary>
    public class HintTextBlockEx : TextBlockEx
    {
        /// <summary>
        /// Статический конструктор класса HintTextBlockEx.
        /// </summary>
        static HintTextBlockEx()
        {
            // Without this override the HintTextBlockEx would pick up the TextBlockEx default
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HintTextBlockEx), new FrameworkPropertyMetadata(typeof(HintTextBlockEx)));
        }

        /// <summary>
        /// Конструктор экземпляра класса HintTextBlockEx.
        /// </summary>
        public HintTextBlockEx()
        {
        }
    }
}
