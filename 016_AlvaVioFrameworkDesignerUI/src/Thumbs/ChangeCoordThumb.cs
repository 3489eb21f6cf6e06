/*
 * WPF control that drags a visual instance's position with the mouse as one undoable step, and for
 * the first-corner thumb its size as well. Mouse-down selects the instance, records the mouse
 * origin within the enclosing BaseEditor along with the starting X, Y and size, opens a
 * transaction and captures the mouse. Each move converts the mouse delta to unscaled units, snaps
 * and clamps the new position and writes it. Mouse-up or losing capture commits the transaction,
 * while Escape rolls it back. The thumb's render transform follows the ScaleService's
 * InverseScale.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.Designer.UI.Thumbs
{
	/// <summary>
	/// Represents the Thumb of a Change Coordinate Control
	/// </summary>
	public class ChangeCoordThumb : Control
	{
		/// <summary>
		/// Instance being edited, taken from DataContext on mouse-down and move. It is null when
		/// the DataContext is not a VisualInstance, which skips selection, size capture and the
		/// transaction.
		/// </summary>
		private VisualInstance Inst;
		private Transaction dragTransaction;
		private bool TransformStarted;
		/// <summary>
		/// Mouse position at drag start, in BaseEditor coordinates. pointX and pointY hold the
		/// thumb's X and Y at that moment, and each move adds the scaled delta to them.
		/// </summary>
		protected Point OriginThumbPoint;

		protected double pointX;
		protected double pointY;

		/// <summary>
		/// Size read at drag start; the non-second thumb derives the new size from these so the
		/// opposite edge stays put.
		/// </summary>
		private double width;
		private double height;
		public string XPropertyName { get; set; }
		public string YPropertyName { get; set; }
		public string WidthPropertyName { get; set; }
		public string HeightPropertyName { get; set; }

		/// <summary>
		/// Reads and writes the item property named by XPropertyName when set, otherwise the
		/// thumb's own Canvas.Left. Y works the same way with YPropertyName and Canvas.Top.
		/// </summary>
		public double X
		{
			get
			{
				if (!string.IsNullOrEmpty(XPropertyName))
				{
					return Inst.ItemInstance.GetPropertyValue<double>(XPropertyName);
				}
				return Canvas.GetLeft(this);
			}
			set
			{
				if (!string.IsNullOrEmpty(XPropertyName))
				{
					Inst.ItemInstance.SetProperty(XPropertyName, value);
				}
				else
					Canvas.SetLeft(this, value); 
			}
		}

		public double Y
		{
			get
			{
				if (!string.IsNullOrEmpty(YPropertyName))
				{
					return Inst.ItemInstance.GetPropertyValue<double>(YPropertyName);
				}
				return Canvas.GetTop(this);
			}
			set
			{
				if (!string.IsNullOrEmpty(YPropertyName))
				{
					Inst.ItemInstance.SetProperty(YPropertyName, value);
				}
				else
					Canvas.SetTop(this, value); 
			}
		}

		public bool  IsSecond { get; set; }

		static ChangeCoordThumb()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ChangeCoordThumb), new FrameworkPropertyMetadata(typeof(ChangeCoordThumb)));
		}

		/// <summary>
		/// Creates an instance of a ChangeCoordThumb
		/// </summary>
		public ChangeCoordThumb()
		{
			base.DataContextChanged += ResizeThumbDataContextChanged;
		}

		private void ResizeThumbDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateScaleTransform();
		}

		private ScaleService _scaleserv;
		private ScaleService Scaleserv
		{
			get
			{
				// Resolved lazily and once: the field is assigned before UpdateScaleTransform
				// runs, so its nested read of Scaleserv returns the cached service instead of
				// subscribing again.
				if (_scaleserv == null)
				{
					var context = this.DataContext as VisualInstance;
					if (context != null)
					{
						_scaleserv = context.FindService<ScaleService>(true);
						if (_scaleserv != null)
						{
							_scaleserv.PropertyChanged += ScaleservPropertyChanged;
							UpdateScaleTransform();
						}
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
			if (Scaleserv != null)
			{
				RenderTransform = new ScaleTransform(Scaleserv.InverseScale, Scaleserv.InverseScale);
			}
		}

		void ScaleservPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ScaleService.InverseScale))
			{
				UpdateScaleTransform();
			}
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			Inst = this.DataContext as VisualInstance;
			if (Inst != null)
			{
				var service = Inst.ProjectInstance.GetService<SelectionService>();
				service?.SetCurrentVisuals(new VisualInstance[] {Inst}, System.ComponentModel.Design.SelectionTypes.Replace, true);

			}
			if (!IsMouseCaptured)
			{
				var container = VisualHelper.FindAncestor<BaseEditor>(this);
				var mousePosition = e.GetPosition(container);
				OriginThumbPoint = mousePosition;

				pointX = X;
				pointY = Y;
				
				if (Inst != null)
				{
					if (WidthPropertyName != null)
					{
						width = Inst.ItemInstance.GetPropertyValue<double>(WidthPropertyName);
					}
					if (HeightPropertyName != null)
					{
						height = Inst.ItemInstance.GetPropertyValue<double>(HeightPropertyName);
					}
					// A transaction still open from an earlier drag is rolled back before a new
					// one starts, after a traced warning.
					if (dragTransaction != null)
					{
						TimedTrace.WriteTimedWithStackAndShow("dragTransaction != null : " + dragTransaction.Name);
						CancelTransaction();
					}
					dragTransaction = Inst.ItemInstance.ActionManager.CreateTransaction($"Перемещение: {Inst.ItemInstance.DisplayName}", TransactionOptions.InsertToHistory);
					TransformStarted = true;
				}
				OnDragStarted();
				// Lost capture ends the drag the same way as mouse-up. The handler unsubscribes
				// itself, so each drag registers it once.
				Mouse.AddLostMouseCaptureHandler(this, MouseEventHandler);
				CaptureMouse();
			}
			TransformStarted = false;
		}


		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			base.OnMouseUp(e);
			MouseEventHandler(this, e);
            e.Handled = true;
        }

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
			{
				var container = VisualHelper.FindAncestor<BaseEditor>(this);
				var mousePosition = e.GetPosition(container);
				var ChangeX = mousePosition.X - OriginThumbPoint.X;
				var ChangeY = mousePosition.Y - OriginThumbPoint.Y;

				var scale = 1.0;

				var inst = DataContext as VisualInstance;
				if (inst != null)
				{
					var zoomService = inst.FindService<ScaleService>(true);
					if (zoomService != null)
						scale = zoomService.Scale;
				}
				// The mouse delta is in screen units, and dividing by Scale gives item units.
				// Example: a 30-pixel move at Scale 1.5 moves the item by 20.
				ChangeX /= scale;
				ChangeY /= scale;

				Inst = DataContext as VisualInstance;
				if (IsMouseCaptured)
				{
					var newPos = ArrangeService.SnapPosition(Inst, new Point(pointX + ChangeX, pointY + ChangeY));

					// The second thumb may go negative only until its far edge reaches 0. With a
					// width of 40, a snapped X of -60 becomes -40.
					if (IsSecond)
					{
						if (inst != null)
						{
							var w = Inst.ItemInstance.GetPropertyValue<double>(WidthPropertyName);
							var h = Inst.ItemInstance.GetPropertyValue<double>(HeightPropertyName);
							if (newPos.X + w < 0)
								newPos.X = -w;
							if (newPos.Y + h < 0)
								newPos.Y = -h;
						}
						X = newPos.X;
						Y = newPos.Y;
					}
					else
					{
						if (newPos.X < 0)
							newPos.X = 0;
						if (newPos.Y < 0)
							newPos.Y = 0;
						X = newPos.X;
						Y = newPos.Y;

						// Width and height shrink by as much as the corner moved. Example: start X
						// 50, width 100, new X 60 gives width 90.
						if (inst != null)
						{
							Inst.ItemInstance.SetProperty(WidthPropertyName, width + pointX - newPos.X);
							Inst.ItemInstance.SetProperty(HeightPropertyName, height + pointY - newPos.Y);
						}
					}
				}
				e.Handled = true;
				OnDragDelta(ChangeX, ChangeY);
			}
			else
			{
				// Button released without a mouse-up: capture is dropped and the origin zeroed,
				// which ChangePointThumb treats as unset.
				if (e.MouseDevice.Captured == this)
				{
					ReleaseMouseCapture();
				}
                OriginThumbPoint.X = 0;
                OriginThumbPoint.Y = 0;
            }
		}

		/// <summary>
		/// Shared end of a drag from mouse-up or lost capture: commits the transaction if one is
		/// open and calls OnDragCompleted.
		/// </summary>
		void MouseEventHandler(object sender, MouseEventArgs e)
		{
			Mouse.RemoveLostMouseCaptureHandler(this,MouseEventHandler);
			ApplyTransaction();
			e.Handled = true;
			OnDragCompleted();
		}


		void StartTransaction()
		{
		}

		void ApplyTransaction()
		{
			if (dragTransaction != null)
			{
				dragTransaction.Commit();
				dragTransaction = null;
			}
		}

		void CancelTransaction()
		{
			if (dragTransaction != null)
			{
				dragTransaction.Rollback();
				dragTransaction = null;
			}
		}

		protected virtual void OnDragStarted()
		{
		}


		protected virtual void OnDragDelta(double horizontalChange, double verticalChange)
		{
		}

		protected virtual void OnDragCompleted()
		{
		}



		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (TransformStarted)
			{
				ReleaseMouseCapture();
			}
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			Cursor = Cursors.SizeAll;
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			Cursor = Cursors.Arrow;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				// Rolls back first, so the lost-capture handler that ReleaseMouseCapture triggers
				// finds no transaction left to commit.
				case Key.Escape:
					CancelTransaction();
					TransformStarted = false;
					ReleaseMouseCapture();
					break;
				default:
					break;
			}

			base.OnPreviewKeyDown(e);
		}
	}
}
