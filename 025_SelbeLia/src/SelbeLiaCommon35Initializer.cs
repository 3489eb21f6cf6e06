/*
 * Hooks WPF input preprocessing on the current thread's InputManager so that a single typed
 * character in the 0x80–0xFF range is reinterpreted as a Windows-1251 byte before controls receive
 * it. It unhooks when SelbeLiaHlp raises SelbeLiaDone.
 */
using System;
using System.Text;
using System.Windows.Input;
using SelbeLia.Hlp;

namespace SelbeLia
{
    public class SelbeLiaCommon35Initializer
    {
        public static void Initialize()
        {
            SelbeLiaHlp.Instance.SelbeLiaDone += Instance_SelbeLiaDone;
            InputManager.Current.PreProcessInput += Current_PreProcessInput;
        }

        private static void Instance_SelbeLiaDone(object sender, EventArgs e)
        {
            InputManager.Current.PreProcessInput -= Current_PreProcessInput;
        }

        private static void Current_PreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            TextCompositionEventArgs compEventArgs = e.StagingItem.Input as TextCompositionEventArgs;

            if (compEventArgs == null)
                return;

            if (compEventArgs.Text.Length != 1)
                return;

            int charCode = compEventArgs.Text[0];

            if (charCode < 128 || charCode > 0xff) // valid range 0x80-0xff.
                return;

            // The char code is cast to a byte and decoded with code page 1251, so U+00C0, for
            // example, becomes the Cyrillic letter whose 1251 byte value is 0xC0.
            string decodedText = new string(Encoding.GetEncoding(1251).GetChars(new[] { (byte)charCode }));
            // TextComposition.Text has a non-public setter, so reflection is used to replace the
            // text in place.
            compEventArgs.TextComposition.GetType().GetProperty("Text").GetSetMethod(true).Invoke(
              compEventArgs.TextComposition, new object[] { decodedText });
        }
    }
}
