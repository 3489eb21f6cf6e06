using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlvaVio.Framework.UI.Adorners
{
	/// <summary>
	/// Полупрозрачная копия элемента, которую ArrangeService двигает, растягивает и вращает во время
	/// трансформации; сам элемент меняется только по окончании (по LeftOffset, TopOffset, размеру и
	/// DesiredTransform).
	/// </summary>
	public class DragAdorner : Adorner
	{
		private readonly Brush _brush;
		private readonly Thickness _margin;
		private double _leftOffset;
		private double _topOffset;
		private Transform _desiredTransform;

		/// <summary />
		public DragAdorner(UIElement adornedElement, Brush brush, Rect bounds, Thickness margin)
			: base(adornedElement)
		{
			_brush = brush;
			_margin = margin;
			Width = bounds.Width;
			Height = bounds.Height;
			Scale = 1;
			IsHitTestVisible = false;
		}

		/// <summary>Исходное положение элемента (Designer.Layout.X/Y)</summary>
		public Point NullPoint { get; set; }

		/// <summary>Исходный угол элемента</summary>
		public double NullAngle { get; set; }

		/// <summary>Отображать позицию</summary>
		public bool ShowPosition { get; set; }

		/// <summary>Отображать размер</summary>
		public bool ShowSize { get; set; }

		/// <summary>Отображать угол</summary>
		public bool ShowAngle { get; set; }

		/// <summary>Исходное отношение ширины к высоте (для сохранения пропорций)</summary>
		public double OriginalProp { get; set; }

		/// <summary>Масштаб редактора</summary>
		public double Scale { get; set; }

		/// <summary>Перетаскивается несколько элементов: подписи не выводятся</summary>
		public bool Multi { get; set; }

		/// <summary>Смещение по X от исходного положения</summary>
		public double LeftOffset
		{
			get { return _leftOffset; }
			set { _leftOffset = value; UpdatePosition(); }
		}

		/// <summary>Смещение по Y от исходного положения</summary>
		public double TopOffset
		{
			get { return _topOffset; }
			set { _topOffset = value; UpdatePosition(); }
		}

		/// <summary>Дополнительное преобразование (поворот) копии</summary>
		public Transform DesiredTransform
		{
			get { return _desiredTransform; }
			set { _desiredTransform = value; UpdatePosition(); }
		}

		private void UpdatePosition()
		{
			var layer = VisualTreeHelper.GetParent(this) as AdornerLayer;
			if (layer != null)
			{
				layer.Update(AdornedElement);
			}
			InvalidateVisual();
		}

		/// <summary />
		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			var result = new GeneralTransformGroup();
			if (_desiredTransform != null)
			{
				result.Children.Add(_desiredTransform);
			}
			result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));
			result.Children.Add(base.GetDesiredTransform(transform));
			return result;
		}

		/// <summary />
		protected override void OnRender(DrawingContext drawingContext)
		{
			var rect = new Rect(0, 0, ActualWidth, ActualHeight);
			drawingContext.DrawRectangle(_brush, new Pen(Brushes.Gray, 1), rect);
			if (Multi)
			{
				return;
			}
			var text = "";
			if (ShowPosition)
			{
				text += string.Format(CultureInfo.CurrentCulture, "X: {0:0} Y: {1:0} ", NullPoint.X + _leftOffset, NullPoint.Y + _topOffset);
			}
			if (ShowSize)
			{
				text += string.Format(CultureInfo.CurrentCulture, "{0:0} x {1:0} ", ActualWidth, ActualHeight);
			}
			if (ShowAngle)
			{
				var rotate = _desiredTransform as RotateTransform;
				text += string.Format(CultureInfo.CurrentCulture, "{0:0}°", NullAngle + (rotate != null ? rotate.Angle : 0));
			}
			if (text.Length == 0)
			{
				return;
			}
			var formatted = new FormattedText(text.Trim(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
				new Typeface("Segoe UI"), 11 / Math.Max(Scale, 0.01), Brushes.Black);
			drawingContext.DrawText(formatted, new Point(_margin.Left, ActualHeight + _margin.Bottom));
		}
	}
}
