/*
 * Maps designer property identifiers to the type system in two ways: const strings holding dotted
 * names, and static properties that resolve a PropertyType from TypesManager.Instance by name on
 * first read and cache it in a private static field. Every getter calls Init first, which attaches
 * Instance_Unload to the manager's Unload event once. When the manager unloads, the handler
 * detaches itself, resets the flag and uses reflection to null the cached fields, so the next read
 * subscribes again and fetches a fresh PropertyType.
 */
using System;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Designer.Common
{
    public class DesignerProperties
    {
        /// <summary>
        /// Each value has the form Designer.&lt;group&gt;.&lt;name&gt;, and the last segment does
        /// not always mirror the constant name: FontMultiLine holds Designer.Font.Multiline and
        /// FontWrap holds Designer.Font.FontWrap.
        /// </summary>
        public const string Z = "Designer.Layout.Z";
        public const string TabIndex = "Designer.Element.TabIndex";
        public const string ScaleX = "Designer.Transform.ScaleX";
        public const string ScaleY = "Designer.Transform.ScaleY";
        public const string Angle = "Designer.Transform.Angle";
        public const string X = "Designer.Layout.X";
        public const string Y = "Designer.Layout.Y";
        public const string Width = "Designer.Layout.Width";
        public const string Height = "Designer.Layout.Height";
        public const string ActualWidth = "Designer.Layout.ActualWidth";
        public const string ActualHeight = "Designer.Layout.ActualHeight";

        public const string CornerRadius = "Designer.Element.CornerRadius";
        public const string ActiveContent = "Designer.Layout.ActiveContent";
        public const string Fill = "Designer.Element.Fill";
        public const string BorderThickness = "Designer.Element.BorderThickness";

        public const string Col = "Designer.Layout.Col";
        public const string Row = "Designer.Layout.Row";

        public const string Opacity = "Designer.Element.Opacity";

        public const string FontSize = "Designer.Font.Size";
        public const string FontMultiLine = "Designer.Font.Multiline";
        public const string FontWrap = "Designer.Font.FontWrap";
        public const string FontText = "Designer.Font.Text";
        public const string FontName = "Designer.Font.Name";

        /// <summary>
        /// HorizontalAlignment and HorizontalAlign, and likewise the vertical pair, are distinct
        /// strings, so one cannot stand in for the other.
        /// </summary>
        public const string HorizontalAlignment = "Designer.Layout.HorizontalAlignment";
        public const string VerticalAlignment = "Designer.Layout.VerticalAlignment";
        public const string HorizontalAlign = "Designer.Layout.HorizontalAlign";
        public const string VerticalAlign = "Designer.Layout.VerticalAlign";

        /// <summary>
        /// Records whether Instance_Unload is currently attached, so Init adds the handler at most
        /// once per load.
        /// </summary>
        private static bool _inited = false;

        /// <summary>
        /// The flag is set before subscribing and is cleared only by Instance_Unload; calling this
        /// before each cache check ensures the handler is attached before any PropertyType is
        /// stored.
        /// </summary>
        private static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }

        private static void Instance_Unload(object sender, System.EventArgs e)
        {
            _inited = false;
            // Detaching here pairs with the flag reset, so the next Init adds exactly one handler
            // again rather than stacking them.
            TypesManager.Instance.Unload -= Instance_Unload;
            // Walks every private static field of this class, so a new cache field is reset
            // without editing this loop, provided its declared type passes the check below.
            foreach (var fi in typeof(DesignerProperties).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                // Only fields whose declared type is TypeBase or derives from it are nulled;
                // _inited is a bool and is reset explicitly above. Example: after ShowGrid was
                // read, an unload nulls _showGrid if PropertyType passes this check, and the next
                // ShowGrid read runs GetPropertyType again.
                if (typeof (TypeBase).IsAssignableFrom(fi.FieldType))
                    fi.SetValue(null, null);
            }
        }

        /// <summary>
        /// Cache fields behind the properties below; null means not resolved yet or cleared by an
        /// unload.
        /// </summary>
        private static PropertyType _notValid;
        private static PropertyType _isArranged;

        private static PropertyType _horizontalShift;
        private static PropertyType _verticalShift;

        private static PropertyType _caretPosition;
        private static PropertyType _selectionEnd;
        private static PropertyType _selectionStart;

        /// <summary>
        /// Plain string keys like the constants above; they are not cached and are not touched by
        /// the unload reset.
        /// </summary>
        public const string CenterX = "Designer.Transform.CenterX";
        public const string CenterY = "Designer.Transform.CenterY";

        private static PropertyType _isLayerVisible;
        private static PropertyType _isLayerActive;
        private static PropertyType _showGrid;
        private static PropertyType _snapToGrid;
        private static PropertyType _gridSize;
        /// <summary>
        /// Every cached getter follows this order: Init, then look up by name only while the field
        /// is null. A null lookup result leaves the field null, so the lookup repeats on the next
        /// read.
        /// </summary>
        public static PropertyType IsLayerVisible
        {
            get
            {
                Init();
                if (_isLayerVisible == null)
                    _isLayerVisible = TypesManager.Instance.GetPropertyType("Designer.Layer.IsVisible");
                return _isLayerVisible;
            }
        }

        /// <summary>
        /// The property is named IsLayerActive but resolves the type named
        /// Designer.Layer.IsEnabled.
        /// </summary>
        public static PropertyType IsLayerActive
        {
            get
            {
                Init();
                if (_isLayerActive == null)
                    _isLayerActive = TypesManager.Instance.GetPropertyType("Designer.Layer.IsEnabled");
                return _isLayerActive;
            }
        }

        private static PropertyType _layerActiveState;

        /// <summary>
        /// A separate type, Designer.Layer.ActiveState, distinct from the one behind IsLayerActive.
        /// </summary>
        public static PropertyType LayerActiveState
        {
            get
            {
                Init();
                if (_layerActiveState == null)
                    _layerActiveState = TypesManager.Instance.GetPropertyType("Designer.Layer.ActiveState");
                return _layerActiveState;
            }
        }

        public static PropertyType NotValid
        {
            get
            {
                Init();
                if (_notValid == null)
                    _notValid = TypesManager.Instance.GetPropertyType("Designer.Layout.NotValid");
                return _notValid;
            }
        }

        public static PropertyType ShowGrid
        {
            get
            {
                Init();
                if (_showGrid == null)
                    _showGrid = TypesManager.Instance.GetPropertyType("Designer.Layer.ShowGrid");
                return _showGrid;
            }
        }

        public static PropertyType SnapToGrid
        {
            get
            {
                Init();
                if (_snapToGrid == null)
                    _snapToGrid = TypesManager.Instance.GetPropertyType("Designer.Layer.SnapToGrid");
                return _snapToGrid;
            }
        }

        public static PropertyType GridSize
        {
            get
            {
                Init();
                if (_gridSize == null)
                    _gridSize = TypesManager.Instance.GetPropertyType("Designer.Layer.GridSize");
                return _gridSize;
            }
        }

        public static PropertyType IsArranged
        {
            get
            {
                Init();
                if (_isArranged == null)
                    _isArranged = TypesManager.Instance.GetPropertyType("Designer.Layout.IsArranged");
                return _isArranged;
            }
        }

        public static PropertyType CaretPosition
        {
            get
            {
                Init();
                if (_caretPosition == null)
                    _caretPosition = TypesManager.Instance.GetPropertyType("Designer.Font.CaretPosition");
                return _caretPosition;
            }
        }

        public static PropertyType SelectionStart
        {
            get
            {
                Init();
                if (_selectionStart == null)
                    _selectionStart = TypesManager.Instance.GetPropertyType("Designer.Font.SelectionStart");
                return _selectionStart;
            }
        }

        public static PropertyType SelectionEnd
        {
            get
            {
                Init();
                if (_selectionEnd == null)
                    _selectionEnd = TypesManager.Instance.GetPropertyType("Designer.Font.SelectionEnd");
                return _selectionEnd;
            }
        }

        public static PropertyType HorizontalShift
        {
            get
            {
                Init();
                if (_horizontalShift == null)
                    _horizontalShift = TypesManager.Instance.GetPropertyType("Designer.Layout.HorizontalShift");
                return _horizontalShift;
            }
        }

        public static PropertyType VerticalShift
        {
            get
            {
                Init();
                if (_verticalShift == null)
                    _verticalShift = TypesManager.Instance.GetPropertyType("Designer.Layout.VerticalShift");
                return _verticalShift;
            }
        }

        /// <summary>
        /// String keys again; XType, YType, WidthType and HeightType are separate keys from X, Y,
        /// Width and Height above.
        /// </summary>
        public const string XType = "Designer.Layout.XType";
        public const string YType = "Designer.Layout.YType";
        public const string WidthType = "Designer.Layout.WidthType";
        public const string HeightType = "Designer.Layout.HeightType";
        public const string ProportionType = "Designer.Layout.ProportionType";
        public const string ShadowSize = "Designer.Element.ShadowSize";

        private static PropertyType _loadedElements;

        /// <summary>
        /// Resolved from the two-segment name Designer.LoadedElements, unlike the three-segment
        /// names used elsewhere.
        /// </summary>
        public static PropertyType LoadedElements
        {
            get
            {
                Init();
                if (_loadedElements == null)
                    _loadedElements = TypesManager.Instance.GetPropertyType("Designer.LoadedElements");
                return _loadedElements;
            }
        }

        private static PropertyType _isExpanded;

        public static PropertyType IsExpanded
        {
            get
            {
                Init();
                if (_isExpanded == null)
                    _isExpanded = TypesManager.Instance.GetPropertyType("Designer.Layout.IsExpanded");
                return _isExpanded;
            }
        }

        /// <summary>
        /// The key segments are Min and Max, shorter than the constant names Minimum and Maximum.
        /// </summary>
        public const string Minimum = "Designer.Progress.Min";
        public const string Maximum = "Designer.Progress.Max";
    }
}
