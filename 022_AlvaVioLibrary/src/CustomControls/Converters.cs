/*
 * Converters for two-way binding between a WPF Color and text. Four classes expose one channel as
 * a byte and two-way binding can parse it back; the fifth formats the whole color as
 * semicolon-separated numbers. Single-channel ConvertBack gets only the edited number, so the
 * binding must pass the current Color as the converter parameter to fill the other three channels.
 * Any unusable input returns Binding.DoNothing, which leaves the other side unchanged. Only
 * Convert has a try/catch that logs through TimedTrace.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace AlvaVio.Library.CustomControls
{
  /// <summary>
  /// Maps a Color to its alpha byte, and an edited alpha string back to a Color.
  /// </summary>
  public class AConverter : IValueConverter
  {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try {

        // Null or any non-Color value gives DoNothing, so the target keeps its previous content.
        if( !(value is Color) )
          return Binding.DoNothing;

        return ( (Color)value ).A;

      } catch(Exception exc) {
        TimedTrace.WriteException(true, exc);
        return Binding.DoNothing;
      }
    }

    /// <param name="value">Должно быть строкой с числом.</param>
    /// <param name="parameter">Должен быть цветом <see cref="Color"/></param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The parameter supplies the R, G and B that the edited string cannot carry; without a Color
      // there is nothing to combine with.
      if( !(parameter is Color) )
        return Binding.DoNothing;

      if( !(value is string) )
        return Binding.DoNothing;

      byte newA;
      // byte.TryParse rejects non-numeric text and anything outside 0–255, such as "256" or "-1",
      // so such input never reaches the source.
      if( !byte.TryParse(value.ToString(), out newA) )
        return Binding.DoNothing;

      Color oldColor = (Color)parameter;

      // With parameter A=255, R=10, G=20, B=30 and value "128", the result is A=128, R=10, G=20,
      // B=30.
      return new Color { A = newA, R = oldColor.R, G = oldColor.G, B = oldColor.B };
    }
  }


  /// <summary>
  /// Same pattern as AConverter, but for the blue channel.
  /// </summary>
  public class BConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try {

        if( !(value is Color) )
          return Binding.DoNothing;

        return ( (Color)value ).B;

      } catch(Exception exc) {
        TimedTrace.WriteException(true, exc);
        return Binding.DoNothing;
      }
    }


    /// <param name="value">Должно быть строкой с числом.</param>
    /// <param name="parameter">Должен быть цветом <see cref="Color"/></param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if( !(parameter is Color) )
        return Binding.DoNothing;

      if( !(value is string) )
        return Binding.DoNothing;

      byte newB;
      if( !byte.TryParse(value.ToString(), out newB) )
        return Binding.DoNothing;

      Color oldColor = (Color)parameter;

      // Only B is replaced; the other channels come from the parameter.
      return new Color { A = oldColor.A, R = oldColor.R, G = oldColor.G, B = newB };
    }

  }


  /// <summary>
  /// Same pattern as AConverter, but for the red channel.
  /// </summary>
  public class RConverter : IValueConverter
  {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try {

        if( !( value is Color ) )
          return Binding.DoNothing;

        return ( (Color)value ).R;

      } catch(Exception exc) {
        TimedTrace.WriteException(true, exc);
        return Binding.DoNothing;
      }
    }


    /// <param name="value">Должно быть строкой с числом.</param>
    /// <param name="parameter">Должен быть цветом <see cref="Color"/></param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if( !( parameter is Color ) )
        return Binding.DoNothing;

      if( !( value is string ) )
        return Binding.DoNothing;

      byte newR;
      if( !byte.TryParse(value.ToString(), out newR) )
        return Binding.DoNothing;

      Color oldColor = (Color)parameter;

      return new Color { A = oldColor.A, R = newR, G = oldColor.G, B = oldColor.B };
    }

  }


  /// <summary>
  /// Same pattern as AConverter, but for the green channel.
  /// </summary>
  public class GConverter : IValueConverter
  {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try {

        if( !(value is Color) )
          return Binding.DoNothing;

        return ( (Color)value ).G;

      } catch(Exception exc) {
        TimedTrace.WriteException(true, exc);
        return Binding.DoNothing;
      }
    }


    /// <param name="value">Должно быть строкой с числом.</param>
    /// <param name="parameter">Должен быть цветом <see cref="Color"/></param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if( !(parameter is Color) )
        return Binding.DoNothing;

      if( !(value is string) )
        return Binding.DoNothing;

      byte newG;
      if( !byte.TryParse(value.ToString(), out newG) )
        return Binding.DoNothing;

      Color oldColor = (Color)parameter;

      return new Color { A = oldColor.A, R = oldColor.R, G = newG, B = oldColor.B };
    }

  }


  public class ARGBConverter : IValueConverter
  {

    /// <param name="value">Должен быть цветом <see cref="Color"/></param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try {
        if( !( value is Color ) )
          return Binding.DoNothing;

        Color c = (Color)value;

        // Opaque colors omit alpha. A=255, R=10, G=20, B=30 gives "10;20;30", while A=128 gives
        // "128;10;20;30". ConvertBack accepts both forms.
        if( c.A == 255 /*непрозрачный*/)
          return c.R + ";" + c.G + ";" + c.B;

        return c.A + ";" + c.R + ";" + c.G + ";" + c.B;
      } catch(Exception exc) {
        TimedTrace.WriteException(true, exc);
        return Binding.DoNothing;
      }
    }


    /// <param name="value">Должно быть строкой с 3-мя или 4-мя числами (0-255), разделенными символом ';'</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if( !( value is string ) )
        return Binding.DoNothing;

      // The limit of 4 keeps any extra fields joined to the last element. For "1;2;3;4;5" the last
      // element is "4;5", which fails byte parsing, so surplus fields reject the whole string
      // instead of being ignored.
      string[] splittedARGB = ( (string)value ).Split(new char[] { ';' }, 4);

      byte A, R, G, B;
      // Three fields mean opaque RGB, mirroring Convert's short form for A=255.
      if( splittedARGB.Length == 3 ) {
        A = 255;
        if( !byte.TryParse(splittedARGB[0], out R) )
          return Binding.DoNothing;
        if( !byte.TryParse(splittedARGB[1], out G) )
          return Binding.DoNothing;
        if( !byte.TryParse(splittedARGB[2], out B) )
          return Binding.DoNothing;
      } else if( splittedARGB.Length == 4 ) {
        // Four fields are read in order A, R, G, B, matching Convert's long form.
        if( !byte.TryParse(splittedARGB[0], out A) )
          return Binding.DoNothing;
        if( !byte.TryParse(splittedARGB[1], out R) )
          return Binding.DoNothing;
        if( !byte.TryParse(splittedARGB[2], out G) )
          return Binding.DoNothing;
        if( !byte.TryParse(splittedARGB[3], out B) )
          return Binding.DoNothing;
      } else {
        // Any other count, such as "1;2" or a string with no ';', yields DoNothing.
        return Binding.DoNothing;
      }

      return new Color { A = A, R = R, G = G, B = B };
    }

  }


}
