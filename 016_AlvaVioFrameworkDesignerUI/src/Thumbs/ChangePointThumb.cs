/*
 * Drag thumb for a CachedPoint. It reuses the base mouse-down, which records the start position
 * and captures the mouse; moves then write the point's X and Y, so CachedPoint pushes the change
 * to its path segment. Mouse-up marks the point selected and a double click deletes it. Scaling
 * comes from the ScaleService of the enclosing BaseEditor's data context.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.Designer.UI.Thumbs
{
	/// <summary>
	/// Represents the Thumb of a Change Coordinate Control
	/// </summary>
	public class ChangePointThumb : ChangeCoordThumb
	{
		static ChangePointThumb()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ChangePointThumb), new FrameworkPropertyMetadata(typeof(ChangePointThumb)));
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Creates an instance of a ChangePointThumb
		/// </summary>
		public ChangePointThumb()
		{
			base.DataContextChanged += ResizeThumbDataContextChanged;
		}

		void ResizeThumbDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateScaleTransform();
		}

		private ScaleService _scaleserv;

		private ScaleService Scaleserv
		{
			get
			{
				if (_scaleserv == null)
				{
					// Returns null until the thumb sits inside a BaseEditor. The field stays null,
					// so the lookup is retried on a later call.
					var container = VisualHelper.FindAncestor<BaseEditor>(this);
					if (container == null)
						return null;
					// dynamic binds GetService at runtime, so the editor's DataContext must expose
					// a generic GetService method.
					dynamic dataContext = container.DataContext;

					_scaleserv = dataContext.GetService<ScaleService>();
					if (_scaleserv != null)
					{
						_scaleserv.PropertyChanged += ScaleservPropertyChanged;
						UpdateScaleTransform();
					}
					else
					{
						_scaleserv = null;
					}
				}
				return _scaleserv;
			}
		}

		private void UpdateScaleTransform()
		{
			if(Scaleserv == null)
				return;
			RenderTransform = new ScaleTransform(Scaleserv.InverseScale, Scaleserv.InverseScale);
		}

		void ScaleservPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "InverseScale")
			{
				UpdateScaleTransform();
			}
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			base.OnMouseUp(e);
			var point = this.DataContext as CachedPoint;
			if (point != null)
			{
				point.IsSelected = true;
			}
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			var point = this.DataContext as CachedPoint;
			if (point != null)
			{
				point.Delete();
			}
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
			{
				var container = VisualHelper.FindAncestor<BaseEditor>(this);
				var mousePosition = e.GetPosition(container);

			    // (0,0) means unset, as the base class leaves it after a release. The first move
			    // then becomes the origin and gives a zero delta.
			    if (OriginThumbPoint.X == 0 && OriginThumbPoint.Y == 0)
			        OriginThumbPoint = mousePosition;

                var scaleService = Scaleserv;
				var scale = scaleService != null ? scaleService.Scale : 1;

				var ChangeX = (mousePosition.X - OriginThumbPoint.X) / scale;
				var ChangeY = (mousePosition.Y - OriginThumbPoint.Y) / scale;
				
				if (IsMouseCaptured)
				{
					var point = DataContext as CachedPoint;
					if (point != null)
					{
						// pointX and pointY are the start values the base mouse-down read. Each
						// move sets the absolute position rather than adding step by step.
						point.X = pointX + ChangeX;
						point.Y = pointY + ChangeY;
					}
				}
				e.Handled = true;
				OnDragDelta(ChangeX, ChangeY);
			}
			else
			{
				if (e.MouseDevice.Captured == this)
				{
					ReleaseMouseCapture();
				}
                OriginThumbPoint.X = 0;
                OriginThumbPoint.Y = 0;
            }
		}
	}
}
