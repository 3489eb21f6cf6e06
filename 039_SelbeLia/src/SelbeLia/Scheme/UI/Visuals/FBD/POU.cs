/*
 * Draws a program unit block on a scheme canvas as a WPF element that owns its visual children: a
 * bevelled border, a centred title, an execution-order index, a language tag, and, for every
 * input, output and in-out pin, a label plus an editable initial-value box outside the body. When
 * the DataContext becomes a VisualInstance, the element subscribes to that item, its
 * POUUsageService, the parent POU type, the project manager and the scale service. It then
 * computes its size and builds all children. Later events go either to the Up* methods, which
 * recompute size and then rebuild the affected pin lists, or to small Redraw* methods for text and
 * border. DetachHandlers undoes the subscriptions and disposes the pins, both before a rebind and
 * on Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.Common;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.Core.Services.System;
using System.Windows.Media.Effects;
using SelbeLia.Scheme.UI.Controls;
using AlvaVio.Framework.UI.Services;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
	/// <summary>
	/// Визуальное представление для POU экземпляра использования
	/// </summary>
	public class POU : FrameworkElement, IDisposable
	{
		/// <summary>
		/// Theme brushes shared by every POU control. CalculateBrushAndLang loads each one from
		/// ThemeHelper the first time it finds it null.
		/// </summary>
		public static Brush ProgramHorizontalLightBrush;
		public static Brush ProgramForeground;
		public static Brush FunctionHorizontalLightBrush;
		public static Brush FunctionForeground;
		public static Brush FbHorizontalLightBrush;
		public static Brush FbForeground;
		public static Brush ExternalHorizontalLightBrush;
		public static Brush ExternalForeground;

		/// <summary>
		/// Shared pens and brushes. Because they are static, any change to one of them, such as the
		/// Brush of ValidBorderPen, shows on every POU control.
		/// </summary>
		public static Pen ValidBorderPen, NotValidBorderPen, BlackPen, GrayPen, SilverPen;
		public static Brush BlueBrush, BlackBrush;
        /// <summary>
        /// Static, so a single value serves all POU controls, and each DataContext change or
        /// ProjectMode event overwrites it. The pin builders compare it with "START" after ToUpper
        /// to choose each pin's value source.
        /// </summary>
        private static string _projectMode;
		/// <summary>
		/// Static and shared. IsVisInit reads it to keep initial-value boxes visible while
		/// debugging. It holds the value from whichever parent POU type was last attached or
		/// changed.
		/// </summary>
		internal static bool IsDebugValuesEnabled;

		/// <summary>
		/// Layout constants in device-independent units: each pin row is 22 tall, pins start 30
		/// below the top to leave room for the title, and initial-value boxes are 50 by 20.
		/// </summary>
		private const double IoHeight = 22.0;
		private const double TitleMargin = 30.0;
		private const int IoInitialWidth = 50, IoInitialHeight = 20;

		/// <summary>
		/// Holds every drawn child. VisualChildrenCount and GetVisualChild expose it to WPF, so a
		/// visual is drawn only after it has been added here.
		/// </summary>
		protected readonly VisualCollection Children;

		/// <summary>
		/// _back is the body fill and _hoverback the darker fill used while the mouse is over the
		/// block. Both are derived in CalculateBrushAndLang.
		/// </summary>
		private Brush _back;
		private Brush _hoverback;
		private BevelVisual _border;
		private Brush _foreColor;
		private TextVisual _index;
		/// <summary>
		/// Pin visuals kept in parallel lists: DebugVisual labels inside the body and EditVisual
		/// initial-value boxes outside it. Each in-out pin gets a label and a box on both the left
		/// and the right. The UpdateFull* methods rebuild these lists as a whole, and handlers
		/// match entries to items through VisualDataContext.ItemInstance.
		/// </summary>
		private List<EditVisual> _inOutsInitialLeft;
		private List<EditVisual> _inOutsInitialRight;
		private List<DebugVisual> _inOutsLeft;
		private List<DebugVisual> _inOutsRight;
		private List<DebugVisual> _inputs;
		private List<EditVisual> _inputsInitial;
		private TextVisual _lang;
		private string _language;
		/// <summary>
		/// Height of the input/output area: the larger of the two visible pin counts times
		/// IoHeight. In-out rows are placed below it.
		/// </summary>
		private double _max1;
		private List<DebugVisual> _outputs;
		private List<EditVisual> _outputsInitial;
		private TextVisual _title;
		private double _totalHeight;
		private double _width;
		/// <summary>
		/// The VisualInstance taken from DataContext. Most methods return early while it or its
		/// ItemInstance is null.
		/// </summary>
		private VisualInstance _cont;
		/// <summary>
		/// True when the parent POU type is one of the LD kinds. In that case IsVisInit hides the
		/// initial-value boxes of pins named En and EnO.
		/// </summary>
		private bool _isInLd;
		private ItemInstance _parentPouType;
		private POUUsageService _pouserv;
		/// <summary>
		/// The project manager service, found by type. Its ProjectMode is read through dynamic, and
		/// the service is cast to INotifyPropertyChanged to watch for mode switches.
		/// </summary>
		private object _projServ;
		private ScaleService _scaleService;

		/// <summary>
		/// чтобы спокойно отключить сервис от инстанса,
		/// так как потом отключить мы не сможем будем удалять некоторые обработчики
		/// </summary>
		private bool _denyReset;

		/// <summary>
		/// Registers the default style key and builds the shared pens. Freezing makes them
		/// read-only, so any later attempt to modify a frozen one throws.
		/// </summary>
		static POU()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(POU), new FrameworkPropertyMetadata(typeof(POU)));

			NotValidBorderPen = new Pen(new LinearGradientBrush(
				new GradientStopCollection
				{
					new GradientStop(Colors.Red, 0),
					new GradientStop(Colors.DarkRed, 1)
				}, 0), 1);
			NotValidBorderPen.Freeze();
			// Not frozen, unlike the other pens, because CalculateBrushAndLang later replaces its
			// Brush with the computed body fill.
			ValidBorderPen = new Pen(new LinearGradientBrush(
				new GradientStopCollection
				{
					new GradientStop(Colors.Gray, 0),
					new GradientStop(Colors.Black, 1)
				}, 0), 3);

			BlackPen = new Pen(Brushes.Black, 2);
			BlackPen.Freeze();
			BlackBrush = Brushes.Black;
			BlackBrush.Freeze();
			GrayPen = new Pen(Brushes.Gray, 1);
			GrayPen.Freeze();
			SilverPen = new Pen(Brushes.Silver, 1);
			SilverPen.Freeze();

			BlueBrush = Brushes.Blue;
			BlueBrush.Freeze();
		}

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public POU()
        {
            // All content is built in POU_DataContextChanged. The constructor only hooks that
            // event and creates the child collection.
            this.DataContextChanged += POU_DataContextChanged;
            Children = new VisualCollection(this);
        }

        /// <summary>
        /// Возвращает кол-во дочерних элементов визуального экземпляра
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return Children.Count;
            }
        }

        /// <summary>
        /// Reverses what POU_DataContextChanged attached. It unhooks the project, item,
        /// usage-service, parent-type and scale-service events, then removes and disposes every pin
        /// label and box. Each step checks for null, so it can run before anything was attached.
        /// </summary>
        private void DetachHandlers()
        {
            if (_cont != null)
            {
                if (_projServ != null)
                {
                    (_projServ as INotifyPropertyChanged).PropertyChanged -= POU_PropertyChanged;
                }

                if (_cont?.ItemInstance != null)
                {
                    _cont.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
                    _cont.ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
                }

                _cont = null;
            }

            if (_pouserv != null)
            {
                _pouserv.PropertyChanged -= pouserv_PropertyChanged;
                _pouserv = null;
            }

            if (_parentPouType != null)
            {
                _parentPouType.ItemPropertyChanged -= ParentPOUType_ItemPropertyChanged;
                _parentPouType = null;
            }

            if (_inputs != null)
            {
                foreach (var input in _inputs)
                {
                    ClearIO(input);
                }
            }
            if (_outputs != null)
            {
                foreach (var output in _outputs)
                {
                    ClearIO(output);
                }
            }
            if (_inOutsLeft != null)
            {
                foreach (var inOut in _inOutsLeft)
                {
                    ClearIO(inOut);
                }
            }
            if (_inOutsRight != null)
            {
                foreach (var inOut in _inOutsRight)
                {
                    ClearIO(inOut);
                }
            }

            if (_inputsInitial != null)
            {
                foreach (var inputInitial in _inputsInitial)
                {
                    ClearIO(inputInitial);
                }
            }
            if (_outputsInitial != null)
            {
                foreach (var outputInitial in _outputsInitial)
                {
                    ClearIO(outputInitial);
                }
            }
            if (_inOutsInitialLeft != null)
            {
                foreach (var inOutInitial in _inOutsInitialLeft)
                {
                    ClearIO(inOutInitial);
                }
            }
            if (_inOutsInitialRight != null)
            {
                foreach (var inOutInitial in _inOutsInitialRight)
                {
                    ClearIO(inOutInitial);
                }
            }

            // The pins are already gone from Children at this point, so this only clears the
            // DataContext of the fixed visuals that remain.
            foreach (var chi in Children.OfType<GraphVisual>())
            {
                chi.DataContext = null;
            }

            if (_scaleService != null)
            {
                _scaleService.PropertyChanged -= scaleService_PropertyChanged;
                _scaleService = null;
            }
        }

        /// <summary>
        /// Unhooks the io_ handlers from the pin's item, takes the visual out of Children and
        /// disposes it. A null argument is ignored. It is also called with EditVisual boxes.
        /// </summary>
        private void ClearIO(DebugVisual v)
        {
            if (v == null)
                return;

            var ioDataContext = v.VisualDataContext?.ItemInstance;
            if (ioDataContext != null)
            {
                ioDataContext.ItemPropertyChanged -= io_ItemPropertyChanged;
                ioDataContext.ItemLinkChanged -= io_ItemLinkChanged;
                ioDataContext.PropertyChanged -= io_PropertyChanged;
            }
            Children.Remove(v);
            v.Dispose();
        }

		public void Dispose()
		{
            DetachHandlers();
		}

		/// <summary>
		/// Returns the size computed by CalcWidthAndHeight and WidthChanged, ignoring
		/// availableSize. It writes that size back to the item's Designer.Layout.ActualWidth and
		/// ActualHeight, so the model mirrors the last measured size.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			var desiredSize = new Size(_width, _totalHeight);
			if (_cont?.ItemInstance == null)
				return desiredSize;
			
			_cont.ItemInstance.SetProperty("Designer.Layout.ActualWidth", desiredSize.Width);
			_cont.ItemInstance.SetProperty("Designer.Layout.ActualHeight", desiredSize.Height);
			return desiredSize;
		}

		/// <summary>
		/// Keeps the block at its own computed size, whatever finalSize is offered.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			return new Size(_width, _totalHeight);
		}

        /// <summary>
        /// Chooses the body fill and the language tag from the type of the used POU. An external
        /// POU gets "EXT" with the function or program colour. Otherwise the exact type name
        /// selects the colour family and the language. A type name not listed leaves _back and
        /// _language as they were.
        /// </summary>
        private void CalculateBrushAndLang()
		{
			if (ProgramHorizontalLightBrush == null)
			{
				ProgramHorizontalLightBrush = ThemeHelper.FindBrush("FBBrush");
			}
			if (ProgramForeground == null)
			{
				ProgramForeground = ThemeHelper.FindBrush("FBBrush");
			}
			if (FunctionHorizontalLightBrush == null)
			{
				FunctionHorizontalLightBrush = ThemeHelper.FindBrush("FunctionBrush");
			}
			if (FunctionForeground == null)
			{
				FunctionForeground = ThemeHelper.FindBrush("FunctionBrush");
			}
			if (FbHorizontalLightBrush == null)
			{
				FbHorizontalLightBrush = ThemeHelper.FindBrush("FBBrush");
			}
			if (FbForeground == null)
			{
				FbForeground = ThemeHelper.FindBrush("FBBrush");
			}
			if (ExternalHorizontalLightBrush == null)
			{
				ExternalHorizontalLightBrush = ThemeHelper.FindBrush("InnerPOUBrush");
			}
			if (ExternalForeground == null)
			{
				ExternalForeground = ThemeHelper.FindBrush("InnerPOUBrush");
			}

			if (_pouserv?.POUType != null)
			{
				string t = _pouserv.POUType.ItemType.TypeName;
				bool isExt = _pouserv.ItemInstance.GetPropertyValue<bool>(SchemeProperties.IsExternalProperty);
				bool isFunction = _pouserv.POUType.ItemType.Is(SchemeTypes.FunctionFBD)
					|| _pouserv.POUType.ItemType.Is(SchemeTypes.FunctionLD)
					|| _pouserv.POUType.ItemType.Is(SchemeTypes.FunctionST);
				if (isExt && isFunction)
				{
					_back = FunctionHorizontalLightBrush;
					_foreColor = FunctionHorizontalLightBrush;
					_language = "EXT";
				}
				else if (isExt)
				{
					_back = ProgramHorizontalLightBrush;
					_foreColor = ProgramHorizontalLightBrush;
					_language = "EXT";
				}
				else if (t == "SelbeLia.Program.ProgramFBD")
				{
					_back = ProgramHorizontalLightBrush;
					_foreColor = ProgramHorizontalLightBrush;
					_language = "FBD";
				}
				else if (t == "SelbeLia.Program.ProgramST")
				{
					_back = ProgramHorizontalLightBrush;
					_foreColor = ProgramHorizontalLightBrush;
					_language = "ST";
				}
				else if (t == "SelbeLia.Program.ProgramLD")
				{
					_back = ProgramHorizontalLightBrush;
					_foreColor = ProgramHorizontalLightBrush;
					_language = "LD";
				}
				else if (t == "SelbeLia.Program.ProgramSFC")
				{
					_back = ProgramHorizontalLightBrush;
					_foreColor = ProgramHorizontalLightBrush;
					_language = "SFC";
				}
				else if (t == "SelbeLia.Program.FunctionFBD")
				{
					_back = FunctionHorizontalLightBrush;
					_foreColor = FunctionHorizontalLightBrush;
					_language = "FBD";
				}
				else if (t == "SelbeLia.Program.FunctionLD")
				{
					_back = FunctionHorizontalLightBrush;
					_foreColor = FunctionHorizontalLightBrush;
					_language = "LD";
				}
				else if (t == "SelbeLia.Program.FunctionST")
				{
					_back = FunctionHorizontalLightBrush;
					_foreColor = FunctionHorizontalLightBrush;
					_language = "ST";
				}
				else if (t == "SelbeLia.Program.FunctionBlockST")
				{
					_back = FbHorizontalLightBrush;
					_foreColor = FbHorizontalLightBrush;
					_language = "ST";
				}
				else if (t == "SelbeLia.Program.FunctionBlockFBD")
				{
					_back = FbHorizontalLightBrush;
					_foreColor = FbHorizontalLightBrush;
					_language = "FBD";
				}
				else if (t == "SelbeLia.Program.FunctionBlockLD")
				{
					_back = FbHorizontalLightBrush;
					_foreColor = FbHorizontalLightBrush;
					_language = "LD";
				}
				else if (t == "SelbeLia.Program.FunctionBlockSFC")
				{
					_back = FbHorizontalLightBrush;
					_foreColor = FbHorizontalLightBrush;
					_language = "SFC";
				}
			}
			// Derives both fills from the theme colour, which must be a SolidColorBrush for the
			// casts to work. Example: a theme colour of (200, 220, 240) gives _back = (200, 210,
			// 230) and _hoverback = (190, 200, 220).
			if (_back != null)
			{
				var color = Color.FromRgb(((SolidColorBrush) _back).Color.R, (byte)(((SolidColorBrush) _back).Color.G - 10),
					(byte)(((SolidColorBrush) _back).Color.B - 10));
				_hoverback = new SolidColorBrush {Color = color};
				_hoverback.Opacity = 1.0;

				// _back is cloned before the second darkening. It keeps the first shade, while
				// _hoverback, changed in place on the next line, gets darker.
				_back = _hoverback.Clone();
				((SolidColorBrush) _hoverback).Color = Color.FromRgb((byte)(color.R - 10), (byte)(color.G - 10), (byte)(color.B - 10));

				// The pen is shared, so this recolours the valid border of every POU control to
				// the latest computed fill.
				ValidBorderPen.Brush = _back;
			}
		}

		/// <summary>
		/// Full (re)build. It sets rendering options, drops the old subscriptions and binds to the
		/// new VisualInstance and its services. It then creates fresh pin lists, computes the size,
		/// creates the fixed visuals and pins, adds them all to Children and finally sizes
		/// everything with WidthChanged. A DataContext that is not a VisualInstance stops after the
		/// detach.
		/// </summary>
		private void POU_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Focusable = true;
			// Renders the block through a bitmap cache. RefreshRenderCache later sets the cache's
			// RenderAtScale to the zoom, so the cached bitmap is rendered at the current scale.
			this.CacheMode = new BitmapCache(1.0)
			{
				EnableClearType = true,
				SnapsToDevicePixels = true
			};
			UseLayoutRounding = true;
			SnapsToDevicePixels = true;
			SnapsToDevicePixels = true;
			TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
			var servT = SchemeTypes.ProjectManagerServiceType;

			if (_cont != null)
			{
				DetachHandlers();
			}

			_cont = DataContext as VisualInstance;
			if (_cont == null)
				return;

			_scaleService = _cont.FindService<ScaleService>(true);
			if (_scaleService != null)
			{
				_scaleService.PropertyChanged += scaleService_PropertyChanged;
			}

			_projServ = _cont.ProjectInstance.GetService(servT);
			// Without a project manager service, the mode defaults to "Stop". Pins then use
			// ValueTypeService rather than the debug service.
			if (_projServ != null)
			{
				_projectMode = (string) (_projServ as dynamic).ProjectMode.ToString();

				(_projServ as INotifyPropertyChanged).PropertyChanged += POU_PropertyChanged;
			}
			else
			{
				_projectMode = "Stop";
			}
			if (_cont?.ItemInstance != null)
			{
				// Removing a handler before adding it keeps a single subscription when the same
				// item is bound again.
				_cont.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
				_cont.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
				_cont.ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
				_cont.ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
				_pouserv = _cont.ItemInstance.GetService<POUUsageService>();
				_parentPouType = _cont.ItemInstance.FindParent(SchemeTypes.POUType, false);
				if (_parentPouType != null)
				{
					_parentPouType.ItemPropertyChanged -= ParentPOUType_ItemPropertyChanged;
					_parentPouType.ItemPropertyChanged += ParentPOUType_ItemPropertyChanged;
					// Writes the shared static flag, so the block attached last decides it for all
					// blocks.
					IsDebugValuesEnabled = _parentPouType.GetPropertyValue<bool>("SelbeLia.Program.IsDebugValuesEnabled");
					_isInLd = _parentPouType.ItemType.Is(SchemeTypes.ProgramLD) ||
					    _parentPouType.ItemType.Is(SchemeTypes.FunctionLD) ||
					    _parentPouType.ItemType.Is(SchemeTypes.FunctionBlockLD) ||
					    _parentPouType.ItemType.Is(SchemeTypes.ActionTypeLD) ||
					    _parentPouType.ItemType.Is(SchemeTypes.ConditionTypeLD);
					// A read-only parent makes the block ignore hit testing.
					// ParentPOUType_ItemPropertyChanged keeps this setting in step later on.
					var selectorMode = _parentPouType.GetPropertyValue<SelectorMode>(UIProperties.SelectorMode);
					if (selectorMode == SelectorMode.Readonly)
					{
						this.IsHitTestVisible = false;
					}
					else
					{
						this.IsHitTestVisible = true;
					}
				}
			}

			// New lists on every bind. DetachHandlers has already disposed the pins in the old
			// lists.
			_inputs = new List<DebugVisual>();
			_inputsInitial = new List<EditVisual>();
			_outputs = new List<DebugVisual>();
			_outputsInitial = new List<EditVisual>();
			_inOutsLeft = new List<DebugVisual>();
			_inOutsRight = new List<DebugVisual>();
			_inOutsInitialLeft = new List<EditVisual>();
			_inOutsInitialRight = new List<EditVisual>();

			// Brushes and the language tag are computed only when a usage service exists.
			// Otherwise _back and _language stay unset.
			if (_pouserv != null)
			{
				_pouserv.PropertyChanged += pouserv_PropertyChanged;
				CalculateBrushAndLang();
			}
			// On a first bind Children is still empty, so a block without an explicit width starts
			// at 80. WidthChanged at the end recomputes the width from the real children.
			CalcWidthAndHeight();

			_border = new BevelVisual
			{
				Radius = 0,
				Pen = BlackPen,
				UseSoft = false,
				DataContext = _cont
			};
			// Called without update, because the visual is not in Children yet. Only its
			// properties are set. The same holds for the title, language and index below.
			BorderChanged();
			_title = new TextVisual
			{
				X = 0,
				Y = 5,
				TextAlignment = TextAlignment.Center
			};
			TitleChanged();
			_lang = new TextVisual
			{
				X = 0,
				Y = -8,
				TextAlignment = TextAlignment.Right,
				Size = 8
			};
			LanguageChanged();
			_index = new TextVisual
			{
				X = 2,
				Y = -8,
				TextAlignment = TextAlignment.Left,
				Size = 8
			};
			IndexChanged();

			//генерируем порты начальных значений
			UpdateFullIns();
			// Pins are built after CalcWidthAndHeight because their X uses _width and the in-out Y
			// uses _max1. No update is passed, so they stay out of Children until the loops below
			// add them.
			UpdateFullOuts();
			UpdateFullInOuts();

			// The order of addition is the drawing order: the border comes first, so text and pins
			// paint over it.
			Children.Add(_border);
			Children.Add(_title);
			Children.Add(_index);
			Children.Add(_lang);
			foreach (var input in _inputs)
			{
				Children.Add(input);
			}
			foreach (var inputInitial in _inputsInitial)
			{
				Children.Add(inputInitial);
			}
			foreach (var output in _outputs)
			{
				Children.Add(output);
			}
			foreach (var outputInitial in _outputsInitial)
			{
				Children.Add(outputInitial);
			}
			foreach (var inOut in _inOutsLeft)
			{
				Children.Add(inOut);
			}
			foreach (var inOut in _inOutsRight)
			{
				Children.Add(inOut);
			}
			foreach (var inOutInitial in _inOutsInitialLeft)
			{
				Children.Add(inOutInitial);
			}
			foreach (var inOutInitial in _inOutsInitialRight)
			{
				Children.Add(inOutInitial);
			}
			// Final sizing once all children exist. It recomputes the automatic width from them,
			// repositions the right-hand pins and triggers a measure and a redraw.
			WidthChanged();
		}

		/// <summary>
		/// A zoom change is not applied inline. The refresh is handed to the UI service's
		/// LazyInvoke with an argument of 50.
		/// </summary>
		private void scaleService_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            IUIService service = SystemServices.Instance.GetService<IUIService>();

			service.LazyInvoke(RefreshRenderCache, 50);
		}

		private void RefreshRenderCache()
		{
			if (this.CacheMode != null)
			{
				((BitmapCache)this.CacheMode).RenderAtScale = _scaleService.Scale;
			}

		}

		/// <summary>
		/// Asks every GraphVisual child to redraw after a size or position change.
		/// </summary>
		private void RenderAll()
		{
			foreach (var chi in Children.OfType<GraphVisual>())
			{
				//Тут уже только update вызывется
				chi.Update();
			}
		}

		private void RedrawIndex()
		{
			IndexChanged(true);
		}

		/// <summary>
		/// Shows the usage service's execution index, formatted with the invariant culture. update
		/// redraws the visual; the initial build omits it because the visual is not yet in
		/// Children.
		/// </summary>
		private void IndexChanged(bool update = false)
		{
			if (_pouserv != null)
			{
				_index.Text = _pouserv.ExecuteIndex.ToString(CultureInfo.InvariantCulture);
				if (update) _index.Update();
			}
		}

		private void RedrawTitle()
		{
			TitleChanged(true);
		}

		private void TitleChanged(bool update = false)
		{
			if (_cont?.ItemInstance == null)
				return;
			
			if (_pouserv != null)
			{
				// The title text is the item's ExtendedDisplayName, not the POU type name.
				_title.Text = _cont.ItemInstance.ExtendedDisplayName;

				if (update) _title.Update();
			}
		}

		private void RedrawLanguage()
		{
			LanguageChanged(true);
		}

		private void LanguageChanged(bool update = false)
		{
			if (_pouserv != null)
			{
				_lang.Text = _language;
				if (update) _lang.Update();
			}
		}

		/// <summary>
		/// Sets _width, _max1 and _totalHeight and stores the width and height on the item. An
		/// explicit non-negative Designer.Layout.Width wins. NaN or a negative value falls back to
		/// the widest current child, or to 80 when there is none. Example: 3 inputs, 2 outputs and
		/// 1 in-out give _max1 = 3 × 22 = 66 and _totalHeight = 66 + 22 + 30 = 118.
		/// </summary>
		private void CalcWidthAndHeight()
		{
			if (_cont?.ItemInstance == null)
				return;
			
			//задали размер извне
			_width = _cont.ItemInstance.GetPropertyValue<double>("Designer.Layout.Width");
			if (double.IsNaN(_width) || _width < 0)
			{
				// Concatenating 0 keeps Max from throwing on an empty sequence.
				_width = Children.OfType<GraphVisual>().Select(chi => chi.GetAutoWidth()).Concat(new[] {0.0}).Max();
				if (_width == 0)
					_width = 80;
			}
			// A block with no parent POU type shows all its pins, as IsVis does.
			if (_parentPouType?.GetPropertyValue<bool>("SelbeLia.Program.ShowOnlyConnected") == true)
			{
				// With ShowOnlyConnected, only pins that pass IsVis are counted, so unconnected
				// pins add no rows.
				_max1 = Math.Max(
					 _pouserv.Inputs.Count(c => IsVis(c, _parentPouType)) ,
					 _pouserv.Outputs.Count(c => IsVis(c, _parentPouType))) * IoHeight;
				_totalHeight = _max1 +
							  _pouserv.InputOutputs.Count(c => IsVis(c, _parentPouType)) * IoHeight + TitleMargin;
			}
			else
			{
				_max1 = Math.Max(_pouserv.Inputs.Count(), _pouserv.Outputs.Count()) * IoHeight;
				_totalHeight = _max1 + _pouserv.InputOutputs.Count() * IoHeight + TitleMargin;
			}

			_cont.ItemInstance.SetProperty("Designer.Layout.ActualWidth", _width);
			_cont.ItemInstance.SetProperty("Designer.Layout.ActualHeight", _totalHeight);
		}

		/// <summary>
		/// Static form of the height formula in CalcWidthAndHeight, for an item that has no POU
		/// control. It needs only the item and its usage service. It must stay in step with that
		/// formula and with the pin rows placed by the UpdateFull* methods.
		/// </summary>
		public static double CalcPOUHeight(ItemInstance pou)
		{
			var pouserv = pou.GetService<POUUsageService>();
			var _parentPouType = pou.FindParent(SchemeTypes.POUType, false);
			double totalHeight;
			if (_parentPouType?.GetPropertyValue<bool>("SelbeLia.Program.ShowOnlyConnected") == true)
			{
				var max1 = Math.Max(
					pouserv.Inputs.Count(c => IsVis(c, _parentPouType)),
					pouserv.Outputs.Count(c => IsVis(c, _parentPouType))) * IoHeight;
				totalHeight = max1 + pouserv.InputOutputs.Count(c => IsVis(c, _parentPouType)) *
							  IoHeight + TitleMargin;
			}
			else
			{
				var max1 = Math.Max(pouserv.Inputs.Count(), pouserv.Outputs.Count()) * IoHeight;
				totalHeight = max1 + pouserv.InputOutputs.Count() * IoHeight + TitleMargin;
			}

			return totalHeight;
		}

		/// <summary>
		/// Recomputes _width from the live children when no explicit width is set, then lays out
		/// along it. Labels take half the width minus 10, right-hand labels start at the midpoint,
		/// and right-hand boxes sit 2 past the right edge. Example: a widest label of 55 gives 55 ×
		/// 2 + 20 = 130, so each half is 55 and outputs start at 65.
		/// </summary>
		private void WidthChanged()
		{
			if (_cont?.ItemInstance == null)
				return;
			
			//задали размер извне
			_width = _cont.ItemInstance.GetPropertyValue<double>("Designer.Layout.Width");
			if (double.IsNaN(_width) || _width < 0)
			{
				_width = 0;
				var bw = _border.GetAutoWidth();
				if (bw > _width)
					_width = bw;
				bw = _title.GetAutoWidth();
				if (bw > _width)
					_width = bw;
				bw = _index.GetAutoWidth();
				if (bw > _width)
					_width = bw;
				bw = _lang.GetAutoWidth();
				if (bw > _width)
					_width = bw;

				var w1 = _inputs.Select(chi => chi.GetAutoWidth()).Concat(new[] {0.0}).Max();
				var w2 = _outputs.Select(chi => chi.GetAutoWidth()).Concat(new[] {0.0}).Max();
				var w3 = _inOutsLeft.Select(chi => chi.GetAutoWidth()).Concat(new[] {0.0}).Max();
				var w4 = _inOutsRight.Select(chi => chi.GetAutoWidth()).Concat(new[] {0.0}).Max();
					
				// Twice the widest label plus 20 fits a left and a right label side by side with
				// their gaps. The larger of this value and the fixed visuals' widths wins.
				var wm = Math.Max(Math.Max(w1, w3), Math.Max(w2, w4)) * 2 + 20;
				if (wm > _width) _width = wm;
			}
				
			_index.Width = _width;
			_title.Width = _width;
			// Clamped at zero, like _halfWidth, so a very small block never gets a negative visual
			// width.
			var wlw = _width - 2;
			if (wlw < 0) wlw = 0;
			_lang.Width = wlw;
			_border.Width = _width;
			var _halfWidth = _width / 2 - 10;
			if (_halfWidth < 0) _halfWidth = 0;
			foreach (var chi in _inputs)
			{
				chi.Width = _halfWidth;
			}
			foreach (var chi in _outputs)
			{
				chi.X = _width / 2;
				chi.Width = _halfWidth;
			}
			foreach (var chi in _outputsInitial)
			{
				chi.X = _width + 2;
			}
			foreach (var chi in _inOutsLeft)
			{
				chi.Width = _width / 2 - 10;
			}
			foreach (var chi in _inOutsRight)
			{
				chi.X = _width / 2;
				chi.Width = _halfWidth;
			}
			foreach (var chi in _inOutsInitialRight)
			{
				chi.X = _width + 2;
			}
			// InvalidateMeasure makes WPF call MeasureOverride again, which pushes the new size to
			// the item.
			InvalidateMeasure();
			
			RenderAll();
		}

		/// <summary>
		/// Removes and disposes the current input labels and boxes. It then creates one label and
		/// one box for each non-disposed input that IsVis lets through. The row index advances only
		/// for shown pins, so hidden inputs leave no gap: the third shown input gets Y = 2 × 22 +
		/// 30 = 74. With update, the new visuals are redrawn and added to Children; the first build
		/// passes false and adds them itself.
		/// </summary>
		private void UpdateFullIns(bool update = false)
		{
			// A missing or disposed container leaves the existing pins in place.
			if (_cont == null)
				return;
			
			if (_cont.Disposed)
				return;

			//удаляем текущие порты
			foreach (var chi in _inputs)
			{
				ClearIO(chi);
			}
			foreach (var chi in _inputsInitial)
			{
				ClearIO(chi);
			}

			_inputs.Clear();
			_inputsInitial.Clear();

			//создаем новые порты
			var allowVarConnection = _parentPouType?.GetPropertyValue<bool>(SchemeProperties.AllowVarConnection) == true;

			var i = 0;
			// Disposed inputs are skipped. For each live one, handlers are removed before being
			// added, so repeated rebuilds keep exactly one subscription.
			foreach (var io in _pouserv.Inputs.Where(io => !io.Disposed))
			{
				//подпишись на обновления
				io.ItemPropertyChanged -= i_ItemPropertyChanged;
				io.ItemPropertyChanged += i_ItemPropertyChanged;
				io.ItemLinkChanged -= i_ItemLinkChanged;
				io.ItemLinkChanged += i_ItemLinkChanged;
				io.PropertyChanged -= io_PropertyChanged;
				io.PropertyChanged += io_PropertyChanged;

				//создаем текстовую надпись (слева)
				var link = io.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink || c.LinkType == SchemeLinks.OutLink);
				// Only the pin's first InLink or OutLink is considered. It decides visibility
				// under ShowOnlyConnected and whether the initial-value box is needed.
				if (IsVis(link, _parentPouType))
				{
					var fontStyle = FontStyles.Normal;

					// Labels and boxes take hit tests only when the parent POU type allows
					// variable connections. Otherwise clicks pass through to the block.
					var vis = new DebugVisual
					{
						Text = io.DisplayName,
						X = 5,
						Y = i * IoHeight + TitleMargin,
						Height = IoHeight,
						Width = _width / 2 - 10,
						TextAlignment = TextAlignment.Left,
						FontStyle = fontStyle,
						Brush = Brushes.Transparent,
						FillTextAlignment = HorizontalAlignment.Left,
						IsHitTestVisible = allowVarConnection
					};
					// The label and its box share the visual instance returned by CreateVisIo. The
					// handlers use this shared instance to find a pin's visuals from its item.
					var visDataCont = CreateVisIo(vis, io);
					vis.DataContext = visDataCont;
					vis.ToolTip = new LinksToolTip { DataContext = vis.DataContext};
					// In START mode, the pin reads values through the debug service of its visual
					// instance; otherwise it uses the item's ValueTypeService. ToUpper makes the
					// comparison ignore case. All the pin builders repeat this choice.
					if (_projectMode.ToUpper() == "START")
					{
						vis.CurrentService = visDataCont.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						vis.CurrentService = io.GetService<ValueTypeService>();
					}
					_inputs.Add(vis);

					// The box sits left of the body, at X = -(50 + 2) = -52, on the same row as
					// its label.
					var visInit = new EditVisual
					{
						X = -(IoInitialWidth + 2),
						Y = i * IoHeight + TitleMargin,
						Pen = SilverPen,
						Width = IoInitialWidth,
						Height = IoInitialHeight,
						TextAlignment = TextAlignment.Right,
						Size = 10,
						IsHitTestVisible = allowVarConnection,
						Brush = Brushes.White,
						DataContext = vis.DataContext
					};
					if (_projectMode.ToUpper() == "START")
					{
						visInit.CurrentService = visDataCont.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visInit.CurrentService = io.GetService<ValueTypeService>();
					}
					_inputsInitial.Add(visInit);
					// A collapsed box stays in its list and in Children, so UpdateLinkedState can
					// show it again when the pin's link is removed.
					if (!IsVisInit(io, link))
					{
						visInit.Visibility = Visibility.Collapsed;
					}
					i++;
				}
			}
			if (update)
			{
				foreach (var chi in _inputs)
				{
					chi.Update();
					Children.Add(chi);
				}
				foreach (var chi in _inputsInitial)
				{
					chi.Update();
					Children.Add(chi);
				}
			}
		}

		/// <summary>
		/// Decides whether a pin's initial-value box is shown. It is always shown when the project
		/// mode is exactly "Start" and debug values are enabled. Otherwise it is shown only for an
		/// unlinked pin, and in an LD parent never for pins named En or EnO.
		/// </summary>
		private bool IsVisInit(ItemInstance io, LinkInstance link)
		{
			if (_projectMode == "Start" && IsDebugValuesEnabled)
				return true;

			if (link != null)
				return false;

			if (_isInLd)
			{
				if (io.DisplayName == "En" || io.DisplayName == "EnO")
					return false;
			}
			return true;;
		}

		/// <summary>
		/// When the parent's ShowOnlyConnected is set, only linked pins are visible. With no
		/// parent, or with the flag off, every pin is visible.
		/// </summary>
		private static bool IsVis(LinkInstance link, ItemInstance parent)
		{
			var isVisible = true;
			if (parent != null && parent.GetPropertyValue<bool>("SelbeLia.Program.ShowOnlyConnected"))
			{
				isVisible = link != null;
			}
			return isVisible;
		}

		/// <summary>
		/// Counting overload: it finds the pin's first InLink or OutLink the same way the builders
		/// do.
		/// </summary>
		private static bool IsVis(ItemInstance io, ItemInstance parent)
		{
			var link = io.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink || c.LinkType == SchemeLinks.OutLink);
			return IsVis(link, parent);
		}

		/// <summary>
		/// Mirror of UpdateFullIns for outputs. Labels are right-aligned and start at the body's
		/// midpoint, and boxes sit at _width + 2, outside the right edge. Rows count only shown
		/// outputs and start again from 0, so inputs and outputs share rows side by side.
		/// </summary>
		private void UpdateFullOuts(bool update = false)
		{
			if (_cont == null)
				return;
			
			if (_cont.Disposed)
				return;

			//удаляем текущие порты
			foreach (var chi in _outputs)
			{
				ClearIO(chi);
			}
			foreach (var chi in _outputsInitial)
			{
				ClearIO(chi);
			}
			_outputs.Clear();
			_outputsInitial.Clear();

			//создаем новые порты
			var allowVarConnection = _parentPouType?.GetPropertyValue<bool>(SchemeProperties.AllowVarConnection) == true;

			var i = 0;
			foreach (var io in _pouserv.Outputs.Where(io => !io.Disposed))
			{
				io.ItemPropertyChanged -= o_ItemPropertyChanged;
				io.ItemPropertyChanged += o_ItemPropertyChanged;
				io.ItemLinkChanged -= o_ItemLinkChanged;
				io.ItemLinkChanged += o_ItemLinkChanged;
				io.PropertyChanged -= io_PropertyChanged;
				io.PropertyChanged += io_PropertyChanged;

				var link = io.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink || c.LinkType == SchemeLinks.OutLink);
				if (IsVis(link, _parentPouType))
				{
					var fontStyle = FontStyles.Normal;
					var vis = new DebugVisual //текстовая надпись (справа)
					{
						Text = io.DisplayName,
						X = _width/2,
						Y = i*IoHeight + TitleMargin,
						Width = _width/2 - 10,
						Height = IoHeight,
						TextAlignment = TextAlignment.Right,
						FontStyle = fontStyle,
						Brush = Brushes.Transparent,
						FillTextAlignment = HorizontalAlignment.Right,
						IsHitTestVisible = allowVarConnection
					};

					var visDataCont = CreateVisIo(vis, io);
					vis.DataContext = visDataCont;
					vis.ToolTip = new LinksToolTip { DataContext = vis.DataContext };
					if (_projectMode.ToUpper() == "START")
					{
						vis.CurrentService = visDataCont.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						vis.CurrentService = io.GetService<ValueTypeService>();
					}
					_outputs.Add(vis);

					var visInit = new EditVisual
					{
						X = _width + 2,
						Y = i * IoHeight + TitleMargin,
						Pen = SilverPen,
						Width = IoInitialWidth,
						Height = IoInitialHeight,
						Size = 10,
						IsHitTestVisible = allowVarConnection,
						Brush = Brushes.White,
						DataContext = vis.DataContext
					};
					if (_projectMode.ToUpper() == "START")
					{
						visInit.CurrentService = visDataCont.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visInit.CurrentService = io.GetService<ValueTypeService>();
					}
					_outputsInitial.Add(visInit);
					if (!IsVisInit(io, link))
					{
						visInit.Visibility = Visibility.Collapsed;
					}
					i++;
				}
			}
			if (update)
			{
				foreach (var chi in _outputs)
				{
					chi.Update();
					Children.Add(chi);
				}
				foreach (var chi in _outputsInitial)
				{
					chi.Update();
					Children.Add(chi);
				}
			}
		}

		/// <summary>
		/// Builds the in-out pins below the input/output area, offset by _max1. Each in-out gets a
		/// label and a box on both sides, and all four share the left label's visual instance.
		/// Example: with _max1 = 66, the first in-out row is at Y = 0 × 22 + 30 + 66 = 96.
		/// </summary>
		private void UpdateFullInOuts(bool update = false)
		{
			if (_cont == null)
				return;
			
			if (_cont.Disposed)
				return;

			//удаляем текущие порты
			foreach (var chi in _inOutsLeft)
			{
				ClearIO(chi);
			}
			foreach (var chi in _inOutsRight)
			{
				ClearIO(chi);
			}
			foreach (var chi in _inOutsInitialLeft)
			{
				ClearIO(chi);
			}
			foreach (var chi in _inOutsInitialRight)
			{
				ClearIO(chi);
			}
			_inOutsLeft.Clear();
			_inOutsRight.Clear();
			_inOutsInitialLeft.Clear();
			_inOutsInitialRight.Clear();

			//создаем новые порты 

			var i = 0;
			var allowVarConnection = _parentPouType?.GetPropertyValue<bool>(SchemeProperties.AllowVarConnection) == true;

			var j = 0;
			foreach (var io in _pouserv.InputOutputs.Where(io => !io.Disposed))
			{
				// i and j are advanced in finally, which also runs on the continue for a hidden
				// pin, so a hidden in-out still uses up a row. The two counters always hold the
				// same value.
				try
				{
					io.ItemPropertyChanged -= io_ItemPropertyChanged;
					io.ItemPropertyChanged += io_ItemPropertyChanged;
					io.ItemLinkChanged -= io_ItemLinkChanged;
					io.ItemLinkChanged += io_ItemLinkChanged;
					io.PropertyChanged -= io_PropertyChanged;
					io.PropertyChanged += io_PropertyChanged;
					var link = io.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink || c.LinkType == SchemeLinks.OutLink);
					if (!IsVis(link, _parentPouType))
						continue;
					//left
					var fontStyle = FontStyles.Normal;
					var visLeft = new DebugVisual
					{
						Text = io.DisplayName,
						X = 5,
						Y = i*IoHeight + TitleMargin + _max1,
						Height = IoHeight,
						Width = _width/2 - 10,
						FontStyle = fontStyle,
						Brush = Brushes.Transparent,
						FillTextAlignment = HorizontalAlignment.Left,
						IsHitTestVisible = allowVarConnection
					};
					// CreateVisIo is called once per in-out. A second call for the same item would
					// find the existing instance and rebind its visual element to the other label.
					var visDataContLeft = CreateVisIo(visLeft, io);

					visLeft.DataContext = visDataContLeft;
					visLeft.ToolTip = new LinksToolTip { DataContext = visLeft.DataContext };
					if (_projectMode.ToUpper() == "START")
					{
						visLeft.CurrentService = visDataContLeft.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visLeft.CurrentService = io.GetService<ValueTypeService>();
					}
					_inOutsLeft.Add(visLeft);

					//right
					var visRight = new DebugVisual
					{
						Text = io.DisplayName,
						X = _width/2,
						Y = i*IoHeight + TitleMargin + _max1,
						Height = IoHeight,
						Width = _width/2 - 10,
						TextAlignment = TextAlignment.Right,
						FontStyle = fontStyle,
						Brush = Brushes.Transparent,
						FillTextAlignment = HorizontalAlignment.Right,
						IsHitTestVisible = allowVarConnection,
						DataContext = visLeft.DataContext,
						ToolTip = new LinksToolTip {DataContext = visLeft.DataContext}
					};
					if (_projectMode.ToUpper() == "START")
					{
						visRight.CurrentService = visDataContLeft.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visRight.CurrentService = io.GetService<ValueTypeService>();
					}
					// The right label reuses the left label's visual instance but has its own
					// tooltip object.
					_inOutsRight.Add(visRight);

					var visInitLeft = new EditVisual
					{
						X = -(IoInitialWidth + 2),
						Y = j * IoHeight + TitleMargin + _max1,
						Pen = SilverPen,
						Width = IoInitialWidth,
						Height = IoInitialHeight,
						TextAlignment = TextAlignment.Right,
						Size = 10,
						IsHitTestVisible = allowVarConnection,
						Brush = Brushes.White,
						DataContext = visLeft.DataContext
					};
					if (_projectMode.ToUpper() == "START")
					{
						visInitLeft.CurrentService = visDataContLeft.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visInitLeft.CurrentService = io.GetService<ValueTypeService>();
					}
					_inOutsInitialLeft.Add(visInitLeft);

					var visInitRight = new EditVisual
					{
						X = _width + 2,
						Y = j * IoHeight + TitleMargin + _max1,
						Pen = SilverPen,
						Width = IoInitialWidth,
						Height = IoInitialHeight,
						Size = 10,
						IsHitTestVisible = allowVarConnection,
						Brush = Brushes.White,
						DataContext = visLeft.DataContext
					};
					if (_projectMode.ToUpper() == "START")
					{
						visInitRight.CurrentService = visDataContLeft.GetService(SchemeTypes.VarContextDebugServiceType);
					}
					else
					{
						visInitRight.CurrentService = io.GetService<ValueTypeService>();
					}
					_inOutsInitialRight.Add(visInitRight);
					// Both boxes follow the same IsVisInit result, so the pair is shown or hidden
					// together.
					if (!IsVisInit(io, link))
					{
						visInitRight.Visibility = Visibility.Collapsed;
						visInitLeft.Visibility = Visibility.Collapsed;
					}
				}
				finally
				{
					i++;
					j++;
				}
			}
			if (update)
			{
				foreach (var chi in _inOutsLeft)
				{
					chi.Update();
					Children.Add(chi);
				}
				foreach (var chi in _inOutsRight)
				{
					chi.Update();
					Children.Add(chi);
				}
				foreach (var chi in _inOutsInitialLeft)
				{
					chi.Update();
					Children.Add(chi);
				}
				foreach (var chi in _inOutsInitialRight)
				{
					chi.Update();
					Children.Add(chi);
				}
			}
		}

		/// <summary>
		/// Returns the visual instance for a pin item, keyed by VisualContainerService.GetKey(io).
		/// An existing instance is reused and pointed at the new visual, so a rebuild does not
		/// register a second one. Otherwise a POUUsageIO instance is created under _cont and added
		/// to the container.
		/// </summary>
		private VisualInstance CreateVisIo(DebugVisual visRIn, ItemInstance io)
		{
			var key = VisualContainerService.GetKey(io);
			if (_cont.VisualContainer.Childs.ContainsKey(key))
			{
				var visInst = _cont.VisualContainer[io];
				visInst.VisualCreator.SetVisualElement(visRIn);
				return visInst;
			}

			var res = VisualInstance.CreateVisualInstanceByType(visRIn, SchemeTypes.POUUsageIO.TypeName, _cont, io, false, false, null, true);
			_cont.VisualContainer.AddVisualInstance(res);
			return res;
		}

		/// <summary>
		/// Highlights a pin when its item is hovered or selected. Hovering turns the labels blue.
		/// Leaving restores the first matching label's OriginalForeground, or black if there is
		/// none. Selection toggles bold. Other property names are ignored. Only the first matching
		/// label in each of the four label lists changes; boxes are left as they are.
		/// </summary>
		private void io_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Brush brush = null;
			FontWeight? fw = null;
			if (e.PropertyName == "IsHovered")
			{
				var item = sender as ItemInstance;
				if (item != null && item.IsHovered)
				{
					brush = BlueBrush;
				}
				else
				{
					var i = Children.OfType<DebugVisual>().FirstOrDefault(c => c.VisualDataContext?.ItemInstance == item);
					if (i != null)
						brush = i.OriginalForeground;
					else
						brush = Brushes.Black;
				}
			}
			else if (e.PropertyName == "IsSelected")
			{
				var item = sender as ItemInstance;
				if (item.IsSelected)
				{
					fw = FontWeights.Bold;
				}
				else
				{
					fw = FontWeights.Normal;
				}
			}
			else
			{
				return;
			}
			var input = _inputs.FirstOrDefault(c => (c.VisualDataContext?.ItemInstance == sender as ItemInstance));
			if (input != null)
			{
				if (brush != null)
					input.Foreground = brush;
				if (fw != null)
					input.FontWeight = fw.Value;
				input.Update();
			}
			var output = _outputs.FirstOrDefault(c => (c.VisualDataContext?.ItemInstance == sender as ItemInstance));
			if (output != null)
			{
				if (brush != null)
					output.Foreground = brush;
				if (fw != null)
					output.FontWeight = fw.Value;
				output.Update();
			}
			var inOut = _inOutsLeft.FirstOrDefault(c => (c.VisualDataContext?.ItemInstance == sender as ItemInstance));
			if (inOut != null)
			{
				if (brush != null)
					inOut.Foreground = brush;
				if (fw != null)
					inOut.FontWeight = fw.Value;
				inOut.Update();
			}
			inOut = _inOutsRight.FirstOrDefault(c => (c.VisualDataContext?.ItemInstance == sender as ItemInstance));
			if (inOut != null)
			{
				if (brush != null)
					inOut.Foreground = brush;
				if (fw != null)
					inOut.FontWeight = fw.Value;
				inOut.Update();
			}
		}

		private void RedrawBorder()
		{
			BorderChanged(true);
		}

		/// <summary>
		/// Entering or leaving switches the body between _back and _hoverback through
		/// BorderChanged.
		/// </summary>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			BorderChanged(true);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			BorderChanged(true);
		}

		/// <summary>
		/// Chooses the red gradient pen when the item is flagged NotValid and the shared valid pen
		/// otherwise. It fills with the hover shade while the mouse is over the block. It sizes the
		/// border to the current _width and _totalHeight, so it has to run after
		/// CalcWidthAndHeight.
		/// </summary>
		private void BorderChanged(bool update = false)
		{
			if (_cont?.ItemInstance == null)
				return;
			
			var notValid = _cont.ItemInstance.GetPropertyValue<bool>(DesignerProperties.NotValid);
			var pen = (notValid) ? NotValidBorderPen : ValidBorderPen;
			if (this._border != null)
			{
				if (this.IsMouseOver)
				{
					_border.Brush = _hoverback;
				}
				else
				{
					_border.Brush = _back;
				}
				_border.Pen = pen;
				_border.Width = _width;
				_border.Height = _totalHeight;
				if (update)
				{
					_border.Update();
				}
			}
		}

		protected override Visual GetVisualChild(int index)
		{
			return Children[index];
		}

        /// <summary>
        /// A project mode switch rebuilds every pin through UpParams, because each pin chooses its
        /// value source (debug service or ValueTypeService) only when it is created.
        /// </summary>
        private void POU_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProjectMode")
            {
                if (_projServ != null)
                {
                    _projectMode = (string)(_projServ as dynamic).ProjectMode.ToString();
                    UpParams();
                }          
            }
        }

		/// <summary>
		/// Routes usage-service changes. ExecuteIndex only redraws the index. Inputs, Outputs and
		/// InputOutputs trigger the matching rebuild, unless _denyReset is set or the item is gone.
		/// Other names are ignored.
		/// </summary>
		private void pouserv_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e?.PropertyName == "ExecuteIndex")
			{
				RedrawIndex();
				return;
			}
			if (e?.PropertyName == "Inputs")
			{
				if (_denyReset)
					return;

				if (_cont?.ItemInstance == null)
					return;
				
				UpInps();
				return;
			}
			if (e?.PropertyName == "Outputs")
			{
				if (_denyReset)
					return;

				if (_cont?.ItemInstance == null)
					return;
				UpOuts();
				return;
			}
			if (e?.PropertyName != "InputOutputs")
				return;

			if (_denyReset)
				return;

			if (_cont?.ItemInstance == null)
				return;
			
			UpInOuts();
		}

		/// <summary>
		/// A null PropertyType counts as a change to everything, so all four reactions run.
		/// </summary>
		private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.Width")
				WidthChanged();
			if (e.PropertyType == null || e.PropertyType == CommonProperties.ExtendedDisplayName)
				RedrawTitle();
			if (e.PropertyType == null || e.PropertyType == DesignerProperties.NotValid)
				RedrawBorder();
			// Switching IsExternal changes both the colour and the language tag, so brushes are
			// recomputed before the tag and the border are redrawn.
			if (e.PropertyType == null || e.PropertyType.TypeName == SchemeProperties.IsExternalProperty)
			{
				CalculateBrushAndLang();
				RedrawLanguage();
				RedrawBorder();
			}
		}

		/// <summary>
		/// Only a RemoveLink of type Own, reported for this block's own item in the Backward
		/// direction, sets _denyReset. Nothing in this class clears it again, so afterwards the
		/// rebuilds and the pin renaming handlers stop.
		/// </summary>
		private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			if (e.Action != NotifyItemLinkChangedAction.RemoveLink)
			{
				return;
			}
			if (e.LinkType != CommonLinks.Own)
			{
				return;
			}
			if (e.Item == _cont?.ItemInstance && e.Direction == LinkDirection.Backward)
			{
				_denyReset = true;
			}
		}

		/// <summary>
		/// Обработчик события "ParentPOUType_ItemPropertyChanged"
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void ParentPOUType_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			// Only named property changes count here. A null PropertyType is ignored, unlike in
			// ItemInstance_ItemPropertyChanged.
			if (e.PropertyType == null)
				return;

			// ShowOnlyConnected, IsDebugValuesEnabled and AllowVarConnection change which pins or
			// boxes exist or take input, so each one triggers a full rebuild.
			if (e.PropertyType.TypeName == "SelbeLia.Program.ShowOnlyConnected")
			{
				UpParams();
			}
			else if (e.PropertyType.TypeName == "SelbeLia.Program.IsDebugValuesEnabled")
			{
				// Updates the shared static flag before the rebuild, because IsVisInit reads it
				// while the boxes are created.
				IsDebugValuesEnabled = _parentPouType.GetPropertyValue<bool>("SelbeLia.Program.IsDebugValuesEnabled");
				UpParams();
			}
			else if (e.PropertyType == SchemeProperties.AllowVarConnection)
			{
				UpParams();
			}
            else if (e.PropertyType == UIProperties.SelectorMode)
            {
                var selectorMode = _parentPouType.GetPropertyValue<SelectorMode>(UIProperties.SelectorMode);
                if (selectorMode == SelectorMode.Readonly)
                {
                    this.IsHitTestVisible = false;
                }
                else
                {
                    this.IsHitTestVisible = true;
                }
            }
		}

		/// <summary>
		/// Обработчик события "io_ItemLinkChanged"
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void io_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			// Only AddLink and RemovedLink actions for an InLink or OutLink can change whether a
			// pin's initial-value box is needed.
			if (e.Action != NotifyItemLinkChangedAction.AddLink &&
				e.Action != NotifyItemLinkChangedAction.RemovedLink)
				return;
			if (e.LinkType != SchemeLinks.InLink && e.LinkType != SchemeLinks.OutLink)
				return;
			// An in-out has boxes on both sides, so both sides are updated.
			UpdateLinkedState(e.Item, _inOutsLeft, _inOutsInitialLeft);
			UpdateLinkedState(e.Item, _inOutsRight, _inOutsInitialRight);
		}

		/// <summary>
		/// Обработчик события "i_ItemLinkChanged"
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void i_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			if (e.Action != NotifyItemLinkChangedAction.AddLink &&
				e.Action != NotifyItemLinkChangedAction.RemovedLink)
				return;
			if (e.LinkType != SchemeLinks.InLink && e.LinkType != SchemeLinks.OutLink)
				return;
			UpdateLinkedState(e.Item, _inputs, _inputsInitial);
		}

		/// <summary>
		/// Обработчик события "o_ItemLinkChanged"
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void o_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			if (e.Action != NotifyItemLinkChangedAction.AddLink &&
				e.Action != NotifyItemLinkChangedAction.RemovedLink)
				return;
			if (e.LinkType != SchemeLinks.InLink && e.LinkType != SchemeLinks.OutLink)
				return;
			UpdateLinkedState(e.Item, _outputs, _outputsInitial);
		}

		/// <summary>
		/// Shows or hides the initial-value box of one pin without a rebuild. The box is collapsed
		/// while the item has an InLink or OutLink and visible otherwise. Only the first box bound
		/// to the item is changed.
		/// </summary>
		private void UpdateLinkedState(ItemInstance inst, IEnumerable<TextVisual> vals, IEnumerable<TextVisual> valsInit)
		{
			var link = inst.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.InLink || c.LinkType == SchemeLinks.OutLink);
			var val = valsInit.FirstOrDefault(c => ((c.DataContext != null) &&
												   (c.VisualDataContext?.ItemInstance == inst)));
			if (val != null)
			{
				if (link != null)
				{
					val.Visibility = Visibility.Collapsed;
				}
				else
				{
					val.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Full rebuild in a fixed order. Size comes first, because the border and every new pin
		/// read _width, _max1 and _totalHeight. Then come the border, inputs, outputs and in-outs,
		/// and finally a new measure.
		/// </summary>
		private void UpParams()
		{
			if (_denyReset)
				return;

			CalcWidthAndHeight();
			BorderChanged(true);
			UpdateFullIns(true);
			UpdateFullOuts(true);
			UpdateFullInOuts(true);
			InvalidateMeasure();
		}

		/// <summary>
		/// A change of in-outs does not move the input or output rows, so only the in-outs are
		/// rebuilt.
		/// </summary>
		private void UpInOuts()
		{
			if (_denyReset)
				return;
			CalcWidthAndHeight();
			BorderChanged(true);
			UpdateFullInOuts(true);
			InvalidateMeasure();
		}

		/// <summary>
		/// The output count can change _max1, which shifts every in-out row, so the in-outs are
		/// rebuilt as well.
		/// </summary>
		private void UpOuts()
		{
			if (_denyReset)
				return;
			CalcWidthAndHeight();
			BorderChanged(true);
			UpdateFullOuts(true);
			UpdateFullInOuts(true);
			InvalidateMeasure();
		}

		/// <summary>
		/// The same applies to inputs: their count feeds _max1, so the in-outs follow.
		/// </summary>
		private void UpInps()
		{
			if (_denyReset)
				return;
			CalcWidthAndHeight();
			BorderChanged(true);
			UpdateFullIns(true);
			UpdateFullInOuts(true);
			InvalidateMeasure();
		}

		/// <summary>
		/// Renames an input label in place when its item's DisplayName changes, without a rebuild.
		/// ToString is called on e.NewValue, so that value must not be null.
		/// </summary>
		private void i_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (_denyReset)
				return;
			if (e.PropertyType != CommonProperties.DisplayName)
				return;
			var i =
				_inputs.FirstOrDefault(c => c.VisualDataContext?.ItemInstance == e.Item);
			if (i != null)
			{
				i.Text = e.NewValue.ToString();
				i.Update();
			}
		}

		private void o_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (_denyReset)
				return;
			if (e.PropertyType != CommonProperties.DisplayName)
				return;
			var i =
				_outputs.FirstOrDefault(c => c.VisualDataContext?.ItemInstance == e.Item);
			if (i != null)
			{
				i.Text = e.NewValue.ToString();
				i.Update();
			}
		}

		private void io_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (_denyReset)
				return;
			if (e.PropertyType != CommonProperties.DisplayName)
				return;
			var io =
				_inOutsLeft.FirstOrDefault(c => c.VisualDataContext?.ItemInstance == e.Item);
			if (io != null)
			{
				io.Text = e.NewValue.ToString();
				io.Update();
			}
			// An in-out has a label on each side, so the right one is renamed as well.
			io =
				_inOutsRight.FirstOrDefault(c => c.VisualDataContext?.ItemInstance == e.Item);
			if (io != null)
			{
				io.Text = e.NewValue.ToString();
				io.Update();
			}
		}
	}

}
