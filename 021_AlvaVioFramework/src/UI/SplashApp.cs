/*
 * Holds an empty Application subclass and a set of WPF binding converters. Most of them return
 * Binding.DoNothing on input they do not accept, so the target keeps its current value, and
 * several log caught exceptions through TimedTrace. The two link converters share static filters
 * that pick links of one type name by direction from a parameter such as TypeName,
 * TypeName~Forward or TypeName~Backward. One renders the matches as tooltip text and the other as
 * item lists. ConvertBack throws in every converter except ValueConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlvaVio.Framework.UI
{
    public class SplashApp : Application
    {
        public SplashApp()
        {       
           
        }
    }
    /// <summary>
    /// Shows an element only when the first bound double differs from every other bound value.
    /// </summary>
    public class EqualsToInvisibleConverter : System.Windows.Data.IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Example: values 3, 5, 7 give two mismatches, equal to Length - 1, so the result
                // is Visible; values 3, 3, 7 give one, so Collapsed. The first value is compared
                // with itself and never counts, so a single value gives Visible. Text that does
                // not parse as a number returns Visible at once, and a null entry throws in
                // ToString and ends in DoNothing.
                if (!(values[0] is Double))
                    return Binding.DoNothing;
                double value = (double)values[0];
                int i = 0;
                foreach (object objectVal in values)
                {
                    double val;
                    if (!Double.TryParse(objectVal.ToString(), out val))
                        return System.Windows.Visibility.Visible;
                    if (val != value)
                        i++;
                }
                if (i == values.Length - 1)
                    return System.Windows.Visibility.Visible;
                else return System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Converts string to font. 
    /// </summary>
    public class FontConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Static, so one cache of FontFamily objects keyed by family name text is shared by every
        /// FontConverter instance for the life of the process.
        /// </summary>
        static Dictionary<string, System.Windows.Media.FontFamily> FontCache = new Dictionary<string, System.Windows.Media.FontFamily>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string))
                return Binding.DoNothing;
            try
            {
                string text = value.ToString();
                if (string.IsNullOrEmpty(text))
                    return Binding.DoNothing;
                System.Windows.Media.FontFamily ff;
                // A name seen before returns the same FontFamily instance instead of building a
                // new one.
                if (!FontCache.TryGetValue(text, out ff))
                {
                    ff = new System.Windows.Media.FontFamily(text);
                    FontCache.Add(text, ff);
                }
                return ff;

            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();

        }
    }
    public class InverseConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool input, including null, leaves the target unchanged.
            if (!(value is bool))
                return Binding.DoNothing;
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolToVisible : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A parameter of INVERSE, in any letter case, swaps the result. A non-bool value
                // or a non-string parameter fails its cast and the catch turns it into DoNothing.
                string param = (string)parameter;
                bool val = (bool)value;
                if (param != null && param.ToUpper() == "INVERSE")
                    return val ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                return val ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class ValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue arrives when a binding source cannot supply a value; both it and null
            // show the localized no-value resource text.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Properties.Resources.ValueConverter_Convert_нет_значения;
            }
            return value.ToString();
        }

        /// <summary>
        /// Passes the edited value back to the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
    public class TextConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Null becomes an empty string, so the target shows blank text.
                if (value == null)
                    return "";
                return value.ToString();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return Binding.DoNothing;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();

        }
    }

    /// <summary>
    /// Конвертер ссылок в тултипы
    /// </summary>
    public class LinksToolTipConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Получаем список исходящих ссылок
        /// </summary>
        public static List<LinkInstance> GetForwardLinks(string[] parameter, List<LinkInstance> val, ItemInstance inst)
        {
            // parameter[0] is the link type name. An optional parameter[1] of Backward turns forw
            // off, which makes the second filter reject every link. Example: {"Parent"} and
            // {"Parent","Forward"} both return links of type Parent whose Source is inst, while
            // {"Parent","Backward"} returns an empty list.
            bool forw = true;
            string[] split = parameter;
            if (split.Length > 1 && split[1] == "Backward")
                forw = false;
            List<LinkInstance> v2 = val.Where((v) => v.LinkType.TypeName == split[0]).ToList();
            List<LinkInstance> getCollection = v2.Where(v => v.Source == inst & forw).ToList();
            return getCollection;
        }
        /// <summary>
        /// Получаем список входящих ссылок
        /// </summary>
        public static List<LinkInstance> GetBackwardLinks(string[] parameter, List<LinkInstance> val, ItemInstance inst)
        {
            // Mirror of GetForwardLinks: it returns links of type parameter[0] whose Target is
            // inst, and none at all when parameter[1] is Forward.
            bool back = true;
            string[] split = parameter;
            if (split.Length > 1 && split[1] == "Forward")
                back = false;
            List<LinkInstance> v2 = val.Where((v) => v.LinkType.TypeName == split[0]).ToList();
            List<LinkInstance> getCollection2 = v2.Where(v => v.Target == inst & back).ToList();
            return getCollection2;
        }
        /// <summary>
        /// values[0] holds the links and values[1] the item whose links are listed. The parameter
        /// text is split on '~' into a type name and an optional direction; with no direction, both
        /// outgoing and incoming links appear.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
                return Binding.DoNothing;
            IEnumerable<LinkInstance> links = values[0] as IEnumerable<LinkInstance>;
            if (links == null)
                return Binding.DoNothing;
            List<LinkInstance> objs = links.ToList();
            ItemInstance instFw = values[1] as ItemInstance;
            if (instFw == null)
                return Binding.DoNothing;
            string[] split = parameter.ToString().Split('~');
            List<LinkInstance> linksF = GetForwardLinks(split, objs, instFw);
            List<LinkInstance> linksB = GetBackwardLinks(split, objs, instFw);
            //записываем обнаруженные ссылки в строку
            string linkF = "";
            if (linksF.Count != 0)
                foreach (LinkInstance obj in linksF)
                {
                    linkF += "\r\n";
                    linkF += obj.Target.FullName;
                }
            string linkB = "";
            if (linksB.Count != 0)
                foreach (LinkInstance obj in linksB)
                {
                    linkB += "\r\n";
                    linkB += obj.Source.FullName;
                }
            //вывод
            if (linkF != "" && linkB != "")
                linkF += "\r\n\r\n\r\n";
            // Each name is preceded by a line break, and when both directions found links, three
            // more line breaks separate the outgoing target names from the incoming source names.
            // Example: one outgoing link to A and one incoming from B gives CRLF, A, four CRLFs,
            // B.
            linkF += linkB;
            return linkF;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Конвертер кол-ва ссылок в список ссылок для тултипа
    /// </summary>
    public class LinksToolTipCollectionConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Unlike LinksToolTipConverter, this uses a bool in values[2] to choose one direction:
        /// true returns the target items of outgoing links and false the source items of incoming
        /// links. The direction in the parameter still applies, so true with a ~Backward parameter
        /// yields an empty list.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
                return Binding.DoNothing;
            IEnumerable<LinkInstance> links = values[0] as IEnumerable<LinkInstance>;
            if (links == null)
                return Binding.DoNothing;
            ItemInstance inst = values[1] as ItemInstance;
            if (inst == null)
                return Binding.DoNothing;
            if (!(values[2] is bool))
                return Binding.DoNothing;
            List<LinkInstance> objs;
            // A List is used as is; any other sequence is copied once with ToList.
            if (links is List<LinkInstance>)
                objs = links as List<LinkInstance>;
            else objs = links.ToList();
            string[] split = parameter.ToString().Split('~');
            if ((bool)values[2])
                return LinksToolTipConverter.GetForwardLinks(split, objs, inst).Select((c) => c.Target).ToList();
            else return LinksToolTipConverter.GetBackwardLinks(split, objs, inst).Select((c) => c.Source).ToList();
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
