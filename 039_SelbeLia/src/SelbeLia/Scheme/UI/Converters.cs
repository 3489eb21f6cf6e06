/*
 * WPF value converters that turn scheme data-model objects into values a binding can show: link
 * collections and single links become text or filtered lists, item types become booleans or
 * visibility, item instances become an LD check, enum values become localized text, type names
 * become language labels or brushes, and connection points become geometry. The link-text
 * converters first swap a Connection item for the element on its far side and only then name the
 * endpoints. LinkInfoConverter's static Check methods each append to a shared StringBuilder. Most
 * Convert methods trace exceptions through TimedTrace and return Binding.DoNothing, so a failing
 * binding keeps its current target value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using SelbeLia.Resources.Localization;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Types;

namespace SelbeLia.Scheme.UI
{
    /// <summary>
    /// Builds a single line of "name - name " pairs from the InLink and OutLink entries of a link
    /// collection; other link types are ignored.
    /// </summary>
    public class LinksInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A value that is not a link collection leaves the bound target unchanged instead
                // of clearing it.
                if (!(value is IEnumerable<LinkInstance> link)) return Binding.DoNothing;

                StringBuilder s = new StringBuilder();

                // InLink pass: a Connection endpoint is replaced by the Target of its first
                // OutLink, so the text names the element behind the connection; if the connection
                // has no OutLink the connection itself is named.
                foreach (var link1 in link.Where(c => c.LinkType == SchemeLinks.InLink).ToArray())
                {
					ItemInstance source = link1.Source;
					ItemInstance target = link1.Target;

                    if (source.ItemType == SchemeTypes.Connection)
                    {
                        var l = source.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.OutLink);
                        if (l != null) source = l.Target;
                    }

                    if (target.ItemType == SchemeTypes.Connection)
                    {
                        var l = target.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.OutLink);
                        if (l != null) target = l.Target;
                    }

                    // Each resolved endpoint is named by GetSourceName together with the opposite
                    // endpoint of the original link. Every pair ends with a space, so two links
                    // give "A - B C - D ".
                    s.Append(string.Format("{0} - {1} ", ItemConnectionService.GetSourceName(source, link1.Target),
                        ItemConnectionService.GetSourceName(target, link1.Source)));
                }

                // OutLink pass mirrors the InLink pass but walks back through the first InLink to
                // its Source. It checks Inited before reading ItemType or Links, and skips any
                // pair whose resolved endpoints are not both Inited.
                foreach (var link2 in link.Where(c => c.LinkType == SchemeLinks.OutLink))
                {
                    ItemInstance source = link2.Source;
                    ItemInstance target = link2.Target;

                    if (source.Inited && source.ItemType == SchemeTypes.Connection)
                    {
                        var l = source.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink);
                        if (l != null) source = l.Source;
                    }

                    if (target.Inited && target.ItemType == SchemeTypes.Connection)
                    {
                        var l = target.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink);
                        if (l != null) target = l.Source;
                    }

                    if (source.Inited && target.Inited)
                    {
                        s.Append(string.Format("{0} - {1} ", ItemConnectionService.GetSourceName(source, link2.Target),
                            ItemConnectionService.GetSourceName(target, link2.Source)));
                    }
                }

                // An empty collection, or one with no In/Out links, yields an empty string rather
                // than DoNothing.
                return s.ToString();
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
    /// Copies the InLink, OutLink and Reference links of a collection into a new
    /// ObservableCollection, keeping their original order.
    /// </summary>
    public class LIC : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!(value is IEnumerable<LinkInstance> linkList)) return Binding.DoNothing;

                var filt = linkList.Where(c => c.LinkType == SchemeLinks.InLink
                                 || c.LinkType == SchemeLinks.OutLink
                                 || c.LinkType == CommonLinks.Reference);
                var or = new ObservableCollection<LinkInstance>();
                foreach (var f in filt)
                {
                    or.Add(f);
                }

                // When no link matches, the target receives null instead of an empty collection.
                if (or.Count == 0) return null;

                return or;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Describes one link as text. Each static Check method acts only on its own link type, so
    /// Convert can call all three and at most one of them writes.
    /// </summary>
    public class LinkInfoConverter : IValueConverter
    {
        /// <summary>
        /// For an OutLink, a Connection endpoint that is Inited is replaced by the Source of its
        /// first InLink before any text is written.
        /// </summary>
        public static void CheckOutLink(LinkInstance link, StringBuilder s, bool shortinfo = false)
        {
            if (link.LinkType == SchemeLinks.OutLink)
            {
                var isSource = link.Source;
                var isTarget = link.Target;

                if (isSource.Inited && isSource.ItemType == SchemeTypes.Connection)
                {
                    var l = isSource.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink);
                    if (l != null) isSource = l.Source;
                }

                if (isTarget.Inited && isTarget.ItemType == SchemeTypes.Connection)
                {
                    var l = isTarget.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink);
                    if (l != null) isTarget = l.Source;
                }

                if (isSource.Inited && isTarget.Inited)
                {
                    // The line break is added only when the builder already holds text, so several
                    // links can be added to one builder to build a multi-line string.
                    if (s.Length > 0)
                        s.Append("\r\n");

                    // Takes the first item reached backward over an InLink from the resolved
                    // source. The long form writes "P => " with that item's FullName, and the
                    // short form writes "<=P". With no such item, the long form writes the source
                    // FullName followed by " <= ", while the short form uses the target's
                    // DisplayName.
                    var sl = isSource.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                    if (sl != null)
                    {
                        if (shortinfo)
                            s.Append("<=" + sl.DisplayName);
                        else
                            s.Append(string.Format("{0} => ", sl.FullName));
                    }
                    else
                    {
                        if (shortinfo)
                            s.Append("<=" + isTarget.DisplayName);
                        else
                            s.Append(string.Format("{0} <= ", isSource.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// InLink counterpart: a Connection endpoint becomes the Target of its first OutLink. The
        /// type is read here without an Inited check, and Inited is only required on the resolved
        /// endpoints.
        /// </summary>
        public static void CheckInLink(LinkInstance link, StringBuilder s, bool shortinfo = false)
        {
            if (link.LinkType == SchemeLinks.InLink)
            {
                var isSource = link.Source;
                var isTarget = link.Target;

                if (isSource.ItemType == SchemeTypes.Connection)
                {
                    var l = isSource.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.OutLink);
                    if (l != null) isSource = l.Target;
                }

                if (isTarget.ItemType == SchemeTypes.Connection)
                {
                    var l = isTarget.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.OutLink);
                    if (l != null) isTarget = l.Target;
                }

                if (isSource.Inited && isTarget.Inited)
                {
                    if (s.Length > 0)
                        s.Append("\r\n");

                    // Takes the first item reached forward over an OutLink from the resolved
                    // target. The long form is "=> N " and the short form "=>N". With no such
                    // item, the long form names the target's FullName and the short form the
                    // source's DisplayName.
                    var sl = isTarget.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                    if (sl != null)
                    {
                        if (shortinfo)
                            s.Append("=>" + sl.DisplayName);
                        else
                            s.Append(string.Format("=> {0} ", sl.FullName));
                    }
                    else
                    {
                        if (shortinfo)
                            s.Append("=>" + isSource.DisplayName);
                        else
                            s.Append(string.Format("=> {0} ", isTarget.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// Reference links get no connection resolution and no Inited check. The text names the
        /// target and then the source, and each name is looked up against the other original
        /// endpoint.
        /// </summary>
        public static void CheckRefLink(LinkInstance link, StringBuilder s, bool shortinfo = false)
        {
            if (link.LinkType == CommonLinks.Reference)
            {
                ItemInstance source = link.Source;
                ItemInstance target = link.Target;
                if (s.Length > 0)
                    s.Append("\r\n");
                s.Append(string.Format("{0} - {1} ",
                    ItemConnectionService.GetSourceName(target, link.Source),
                    ItemConnectionService.GetSourceName(source, link.Target)));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!(value is LinkInstance link))
                    return Binding.DoNothing;

                bool shortinfo = false;
                // Only a parameter whose text is exactly "short" selects the compact form; null or
                // any other value gives the long form.
                if (parameter != null && parameter.ToString() == "short")
                {
                    shortinfo = true;
                }

                StringBuilder s = new StringBuilder();
                // Since a link has one type, the result is at most one line. A link of another
                // type, or one whose resolved endpoints are not Inited, yields an empty string.
                CheckInLink(link, s, shortinfo);
                CheckOutLink(link, s, shortinfo);
                CheckRefLink(link, s, shortinfo);

                return s.ToString();
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(exception);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// The parameter is a type name looked up in TypesManager, and the result is whether the bound
    /// ItemType Is that type. An unknown name gives false, while a null parameter or a value that
    /// is not an ItemType leaves the target unchanged.
    /// </summary>
    public class IsTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter == null)
                    return Binding.DoNothing;

                var lt = value as ItemType;
                if (lt == null)
                    return Binding.DoNothing;

                var linkType = TypesManager.Instance.GetItemType(parameter.ToString());
                if (linkType != null)
                    return lt.Is(linkType);

                return false;
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(exception);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same test as IsTypeConverter, mapped to Visible or Collapsed; an unknown type name collapses
    /// the element.
    /// </summary>
    public class IsTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter == null)
                    return Binding.DoNothing;

                var lt = value as ItemType;
                if (lt == null)
                    return Binding.DoNothing;

                var linkType = TypesManager.Instance.GetItemType(parameter.ToString());
                if (linkType != null)
                    return lt.Is(linkType) ? Visibility.Visible : Visibility.Collapsed;

                return Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(exception);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns true when the POUType parent found for the item has one of the three LD type names
    /// (program, function, function block). An item with no such parent gives false. There is no
    /// try/catch here, so exceptions reach the binding.
    /// </summary>
    public class IsInLDConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var ii = value as ItemInstance;
            if (ii == null)
                return Binding.DoNothing;

            var pou = ii.FindParent(SchemeTypes.POUType);
            if (pou == null)
                return false;

            string s = pou.ItemType.TypeName;
            if (s == SchemeTypes.ProgramLD.TypeName)
                return true;

            if (s == SchemeTypes.FunctionLD.TypeName)
                return true;

            if (s == SchemeTypes.FunctionBlockLD.TypeName)
                return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class AccessTypeLocalizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Both UnsetValue and null leave the target unchanged.
                if (value == DependencyProperty.UnsetValue)
                    return Binding.DoNothing;

                if (value == null)
                    return Binding.DoNothing;

                // Turns an AccessTypes value into the display text from the localized enum
                // resources.
                string str = SelbeLiaLocalizedResourcesEnumConverter.GetDisplayValue(typeof(AccessTypes), value);
                return str;
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(exception);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == DependencyProperty.UnsetValue)
                    return Binding.DoNothing;

                if (value == null)
                    return Binding.DoNothing;

                AccessTypes accessType;
                // The TryParse result is not checked. Text that does not match an AccessTypes name
                // (case-sensitive by default) returns default(AccessTypes) instead of DoNothing.
                Enum.TryParse(value.ToString(), out accessType);
                return accessType;
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(exception);
                return Binding.DoNothing;
            }
        }
    }

    /// <summary>
    /// Maps the value's ToString text, which must be one of eleven exact full type names, to the
    /// language label FBD, ST, LD or SFC. Any other text, or a null value, leaves the target
    /// unchanged.
    /// </summary>
    public class TypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            string s = value.ToString();
            if (s == "SelbeLia.Program.ProgramFBD")
                return "FBD";

            if (s == "SelbeLia.Program.FunctionFBD")
                return "FBD";

            if (s == "SelbeLia.Program.FunctionBlockFBD")
                return "FBD";

            if (s == "SelbeLia.Program.ProgramST")
                return "ST";

            if (s == "SelbeLia.Program.FunctionST")
                return "ST";

            if (s == "SelbeLia.Program.FunctionBlockST")
                return "ST";

            if (s == "SelbeLia.Program.ProgramLD")
                return "LD";

            if (s == "SelbeLia.Program.FunctionLD")
                return "LD";

            if (s == "SelbeLia.Program.FunctionBlockLD")
                return "LD";

            if (s == "SelbeLia.Program.ProgramSFC")
                return "SFC";

            if (s == "SelbeLia.Program.FunctionBlockSFC")
                return "SFC";

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Holds one Brush. TypeToBackConverter expects its ArrayList parameter to contain these
    /// wrappers.
    /// </summary>
    public class BrushWrap
    {
        public Brush Brush { get; set; }
    }

    /// <summary>
    /// Chooses a brush by POU kind from the ArrayList parameter. Index 0 is used for Program, 1 for
    /// Function and 2 for FunctionBlock, each in FBD, ST or LD. For example,
    /// "SelbeLia.Program.FunctionST" gives colors[1].Brush. A missing or non-ArrayList parameter
    /// returns null, and SFC or unknown names return DoNothing.
    /// </summary>
    public class TypeToBackConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            // There is no try/catch, so a list shorter than the index needed, or an entry that is
            // not a BrushWrap, throws into the binding.
            var colors = parameter as System.Collections.ArrayList;
            if (colors == null)
                return null;

            string s = value.ToString();
            if (s == "SelbeLia.Program.ProgramFBD")
                return ((BrushWrap)colors[0]).Brush;
            if (s == "SelbeLia.Program.ProgramST")
                return ((BrushWrap)colors[0]).Brush;
            if (s == "SelbeLia.Program.ProgramLD")
                return ((BrushWrap)colors[0]).Brush;

            if (s == "SelbeLia.Program.FunctionFBD")
                return ((BrushWrap)colors[1]).Brush;
            if (s == "SelbeLia.Program.FunctionLD")
                return ((BrushWrap)colors[1]).Brush;
            if (s == "SelbeLia.Program.FunctionST")
                return ((BrushWrap)colors[1]).Brush;

            if (s == "SelbeLia.Program.FunctionBlockST")
                return ((BrushWrap)colors[2]).Brush;
            if (s == "SelbeLia.Program.FunctionBlockFBD")
                return ((BrushWrap)colors[2]).Brush;
            if (s == "SelbeLia.Program.FunctionBlockLD")
                return ((BrushWrap)colors[2]).Brush;

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// The route of a connection (ItemConnectionService.PathInfo.Points) as the polyline geometry its Path draws.
    /// </summary>
    public class ConnectionPointsToGeometryConverter : IValueConverter
    {
        /// <summary>
        /// A null or empty collection draws nothing. Otherwise the first point starts one open
        /// figure, and each later point adds a stroked straight segment, so three points give a
        /// start point and two segments.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var points = value as AlvaVio.Framework.Designer.UI.Services.ConnectionPointCollection;
            if (points == null || points.Count == 0)
                return Geometry.Empty;
            var figure = new PathFigure { StartPoint = points[0].Point };
            foreach (var point in points.Skip(1))
                figure.Segments.Add(new LineSegment(point.Point, true));
            return new PathGeometry(new[] { figure });
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
