/*
 * Groups of public string constants that serve as parameter keys. Each constant's text is its own
 * identifier spelled out. EditorParameters uses names with the axis letter at the end (TickCountY,
 * AxisColorX). Parameters uses names with the axis letter at the front (XMajorTickCount), plus
 * chart-wide settings. The two classes share no members and call nothing, so neither depends on
 * the other.
 */
namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Keys whose axis letter comes last, with tick margins and secondary ticks. Because every
    /// member is const, the compiler copies each value into the code that reads it, so changing a
    /// string here also needs those callers to be rebuilt.
    /// </summary>
    public class EditorParameters
    {
        /// <summary>
        /// General element keys that sit apart from the axis, grid and pen groups below.
        /// </summary>
        public const string TextAlign = "TextAlign";
        public const string Pen = "Pen";
        public const string Tile = "Tile";
        public const string IsActive = "IsActive";

        /// <summary>
        /// The Y-axis keys come first, then the X-axis keys. The X axis has four tick margins (top,
        /// bottom, left, right), while the Y axis has only left and right, so the two axes do not
        /// have matching sets of keys.
        /// </summary>
        public const string TickCountY = "TickCountY";
        public const string TickCountX = "TickCountX";
        public const string TickColorY = "TickColorY";
        public const string AxisColorY = "AxisColorY";
        public const string AxisFillY = "AxisFillY";
        public const string TickWidthY = "TickWidthY";
        public const string TickHeightY = "TickHeightY";
        public const string TickMarginLeftY = "TickMarginLeftY";
        public const string TickMarginRightY = "TickMarginRightY";
        public const string SecondaryTickHeightY = "SecondaryTickHeightY";
        public const string SecondaryTickWidthY = "SecondaryTickWidthY";
        public const string SecondaryTickColorY = "SecondaryTickColorY";
        public const string SecondaryTickCountY = "SecondaryTickCountY";
        public const string AxisThicknessY = "AxisThicknessY";
        public const string AxisColorX = "AxisColorX";
        public const string AxisFillX = "AxisFillX";
        public const string TickMarginTopX = "TickMarginTopX";
        public const string TickMarginBottomX = "TickMarginBottomX";
        public const string TickMarginLeftX = "TickMarginLeftX";
        public const string TickMarginRightX = "TickMarginRightX";
        public const string TickColorX = "TickColorX";
        public const string TickWidthX = "TickWidthX";
        public const string TickHeightX = "TickHeightX";
        public const string SecondaryTickColorX = "SecondaryTickColorX";
        public const string SecondaryTickHeightX = "SecondaryTickHeightX";
        public const string SecondaryTickWidthX = "SecondaryTickWidthX";
        public const string SecondaryTickCountX = "SecondaryTickCountX";
        public const string AxisThicknessX = "AxisThicknessX";
        /// <summary>
        /// Grid settings get their own names here; the other class has its own grid keys with
        /// different text.
        /// </summary>
        public const string GridColor = "GridColor";
        public const string GridThickness = "GridThickness";
        public const string GridFill = "GridFill";

        /// <summary>
        /// The plural collection key, kept separate from the PenLimits group.
        /// </summary>
        public const string Pens = "Pens";

        #region PenLimits

        /// <summary>
        /// Names for the pen limit group. HiAvary and LowAvary are used as written, and their text
        /// is exactly the same as their identifiers.
        /// </summary>
        public const string PenLimits = "PenLimits";
        public const string Thickness = "Thickness";
        public const string Name = "Name";
        public const string HiAvary = "HiAvary";
        public const string HiWarning = "HiWarning";
        public const string LowAvary = "LowAvary";
        /// <summary>
        /// This string is the same as Parameters.LowWarning, so any code that compares by value
        /// cannot tell which class the key came from.
        /// </summary>
        public const string LowWarning = "LowWarning";

        #endregion
    }

    /// <summary>
    /// Keys whose axis letter comes first, split into major and minor ticks, together with
    /// chart-wide options such as scaling, scrolling, legend, title, timing and alarm levels.
    /// </summary>
    public class Parameters
    {
        public const string TrendLineDataSourceVariable = "TrendLineDataSourceVariable";

        public const string XMajorTickCount = "XMajorTickCount";
        public const string XMajorTickWidth = "XMajorTickWidth";
        public const string XMajorTickHeight = "XMajorTickHeight";
        public const string XMajorTickColor = "XMajorTickColor";

        /// <summary>
        /// X major ticks have four paddings, while the Y major ticks below have only right and
        /// left.
        /// </summary>
        public const string XMajorTickPaddingTop = "XMajorTickPaddingTop";
        public const string XMajorTickPaddingRight = "XMajorTickPaddingRight";
        public const string XMajorTickPaddingLeft = "XMajorTickPaddingLeft";
        public const string XMajorTickPaddingBottom = "XMajorTickPaddingBottom";
        public const string XMinorTickCount = "XMinorTickCount";
        public const string XMinorTickWidth = "XMinorTickWidth";
        public const string XMinorTickHeight = "XMinorTickHeight";
        public const string XMinorTickColor = "XMinorTickColor";
        public const string XAxisStrokeColor = "XAxisStrokeColor";
        public const string XAxisFillColor = "XAxisFillColor";
        public const string XAxisFormat = "XAxisFormat";
        public const string XAxisThickness = "XAxisThickness";
        public const string XAxisLabel = "XAxisLabel";

        /// <summary>
        /// Y-axis keys repeat the X-axis pattern, except that they have no top or bottom padding.
        /// </summary>
        public const string YMajorTickCount = "YMajorTickCount";
        public const string YMajorTickWidth = "YMajorTickWidth";
        public const string YMajorTickHeight = "YMajorTickHeight";
        public const string YMajorTickColor = "YMajorTickColor";
        public const string YMajorTickPaddingRight = "YMajorTickPaddingRight";
        public const string YMajorTickPaddingLeft = "YMajorTickPaddingLeft";
        public const string YMinorTickCount = "YMinorTickCount";
        public const string YMinorTickWidth = "YMinorTickWidth";
        public const string YMinorTickHeight = "YMinorTickHeight";
        public const string YMinorTickColor = "YMinorTickColor";
        public const string YAxisStrokeColor = "YAxisStrokeColor";
        public const string YAxisFillColor = "YAxisFillColor";
        public const string YAxisFormat = "YAxisFormat";
        public const string YAxisThickness = "YAxisThickness";
        public const string YAxisLabel = "YAxisLabel";

        /// <summary>
        /// Grid line keys use the GridLine prefix, unlike EditorParameters' GridColor,
        /// GridThickness and GridFill, so they never match those strings.
        /// </summary>
        public const string GridLineFillColor = "GridLineFillColor";
        public const string GridLineStrokeColor = "GridLineStrokeColor";
        public const string GridLineThickness = "GridLineThickness";

        public const string AutoScale = "AutoScale";
        public const string AutoScroll = "AutoScroll";
        public const string ShowLegend = "ShowLegend";

        public const string Title = "Title";

        /// <summary>
        /// Interval and UpdateInterval are two different keys, so reading one never reads the
        /// other.
        /// </summary>
        public const string Interval = "Interval";
        public const string UpdateInterval = "UpdateInterval";
        public const string LowResolutionMode = "LowResolutionMode";

        public const string ChartBackgroundColor = "ChartBackgroundColor";
        public const string IsArchive = "IsArchive";

        /// <summary>
        /// The four alarm and warning levels; LowWarning has the same text as the constant in
        /// EditorParameters.
        /// </summary>
        public const string HighAlarm = "HighAlarm";
        public const string HighWarning = "HighWarning";
        public const string LowAlarm = "LowAlarm";
        public const string LowWarning = "LowWarning";

        /// <summary>
        /// A count key that stands alone, with no grouping.
        /// </summary>
        public const string TotalElementsCount = "TotalElementsCount";
    }

}
