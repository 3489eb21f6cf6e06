/*
 * Moves an item through ArrangeService's StartTransform, ProcessTransform and EndTransform calls
 * when it is dragged, unless the config marks it Disabled. A left press sets _mousePressed,
 * captures the element's subtree and stores the press point in _pos. A move of more than one pixel
 * then selects the item, finds the ArrangeService and starts the transform. Further moves report
 * deltas from _originThumbPoint. When the element loses capture during a transform, a hit test
 * under the cursor picks the drop target, and the transform is ended on that item. Escape ends it
 * with Canceled set, and button-up clears the press flags.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual.Document;
using SelbeLia.Scheme.Services;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary />
	[ServiceDefinition(typeof(TransformServiceConfig))]
	public class TransformService : AlvaVio.Framework.UI.Services.SingletonVisualService<TransformService>, IDisposable
	{
		/// <summary>
		/// The ArrangeService found when a transform starts. The lost-capture handler and Escape
		/// reuse it to end the transform.
		/// </summary>
		private ArrangeService _dragService;
		private Point _originThumbPoint;
		/// <summary>
		/// Set by the hit-test callback to the topmost VisualInstance under the cursor.
		/// </summary>
		private VisualInstance _hitContext;
		private bool _transformStarted;
		private bool _mousePressed;
		/// <summary>
		/// Press point used for the one-pixel start threshold; null when no press is pending.
		/// </summary>
		private Point? _pos;

		/// <summary />
		protected override void OnInstanceAttached()
		{
			// When disabled, no handlers are attached at all, so the item cannot be dragged by
			// this service.
			if (((TransformServiceConfig)ServiceConfig).Disabled)
			{
				return;
			}

			if (VisualInstance.VisualCreator.IsElementCreated)
			{
				VisualCreatorVisualElementCreated(null, null);
			}
			VisualInstance.VisualCreator.VisualElementCreated += VisualCreatorVisualElementCreated;
		}

		void VisualCreatorVisualElementCreated(object sender, VisualEventArgs e)
		{
			var element = e != null ? e.OldValue as FrameworkElement : null;
			if (element != null)
			{
				element.PreviewKeyDown -= VisualElementKeyDown;
				element.MouseMove -= DragDroppableElementMouseMove;
				element.PreviewMouseLeftButtonUp -= DragDroppableElementMouseLeftButtonUp;
				element.MouseLeftButtonDown -= DragDroppableElementMouseLeftButtonDown;
			}
			element = e != null ? e.NewValue as FrameworkElement : VisualInstance.VisualCreator.VisualElement as FrameworkElement;
			if (element != null)
			{
				element.PreviewKeyDown += VisualElementKeyDown;
				element.MouseMove += DragDroppableElementMouseMove;
				element.PreviewMouseLeftButtonUp += DragDroppableElementMouseLeftButtonUp;
				element.MouseLeftButtonDown += DragDroppableElementMouseLeftButtonDown;
			}
		}

		/// <summary />
		protected virtual void DragDroppableElementMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (VisualElement == null)
			{
				return;
			}
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				_mousePressed = true;
				// SubTree capture keeps mouse events flowing to the element and its children while
				// the cursor leaves it.
				Mouse.Capture(VisualElement, CaptureMode.SubTree);
				// Removing before adding keeps a single lost-capture subscription across repeated
				// presses.
				Mouse.RemoveLostMouseCaptureHandler(VisualElement, MouseEventHandler);
				Mouse.AddLostMouseCaptureHandler(VisualElement, MouseEventHandler);
				_pos = e.GetPosition(VisualElement);
				e.Handled = true;
			}
			// Every press begins with no transform running; one only starts after the movement
			// threshold is passed.
			_transformStarted = false;
		}
		
		private void VisualElementKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:

					// Canceled is set with zero deltas and no target, so ArrangeService receives a
					// cancel rather than a drop.
					if (_dragService != null)
					{
						_dragService.EndTransform(null, new TransformEvents(TransformOperations.Move, 0, 0) { Canceled = true });
					}
					// The flags are cleared before capture is released, so the lost-capture
					// handler sees no running transform and does not end it a second time.
					_transformStarted = false;
					_mousePressed = false;
					_pos = null;

					if (VisualElement != null)
					{
						Mouse.Capture(null);
					}
					break;
			}
		}

		private void MouseEventHandler(object sender, MouseEventArgs e)
		{
			if (VisualElement == null)
			{
				return;
			}

			// The handler removes itself, so each capture session is finished at most once.
			Mouse.RemoveLostMouseCaptureHandler(VisualElement, MouseEventHandler);
			if (_dragService == null)
			{
				return;
			}

			if (_transformStarted)
			{
				var pane = VisualInstance.Parent;
				var panelView = pane;
				// Walks all ancestors and keeps the outermost EditorPanel. For example, with the
				// item in panel A inside panel B, B is used. With no EditorPanel, the direct
				// parent is used.
				for (; pane != null; pane = pane.Parent)
				{
					if (pane.TypeBase.Is(UITypes.EditorPanel))
					{
						panelView = pane;
					}
				}
				pane = panelView;
				var p = pane.VisualCreator.VisualElement as FrameworkElement;
				var pos = Mouse.GetPosition(p);
				_hitContext = null;
				if (p != null)
				{
					// WPF hit testing reports visuals top first, and the callback stops at the
					// first one whose DataContext is a VisualInstance.
					VisualTreeHelper.HitTest(p, null, MyCallback, new PointHitTestParameters(pos));
				}
				if (_hitContext == null)
				{
					// With no hit, or no FrameworkElement to test, the drop goes to the item's
					// current parent.
					_hitContext = VisualInstance.Parent;
				}

				var currentPoint = e.GetPosition(VisualElement);
				var deltaX = currentPoint.X - _originThumbPoint.X;
				var deltaY = currentPoint.Y - _originThumbPoint.Y;
				// Корректируем с учетом роторации
				CorrectCoordDeltaByAngle(ref deltaX, ref deltaY, VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Transform.Angle"));
				_dragService.ProcessTransform(VisualInstance.ItemInstance, new TransformEvents(TransformOperations.Move, deltaX, deltaY));

				_dragService.EndTransform(_hitContext.ItemInstance, new TransformEvents(TransformOperations.Move, 0, 0));
			}

			Mouse.Capture(null);
			e.Handled = true;

		}
		
		/// <summary />
		protected void DragDroppableElementMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (_mousePressed)
			{
				Mouse.Capture(null);
				_mousePressed = false;
				_pos = null;
			}
			// Handled is set only after a real transform, so a plain click's button-up still
			// reaches other handlers.
			if (_transformStarted)
			{
				_transformStarted = false;
				e.Handled = true;
			}
		}
		
		private HitTestResultBehavior MyCallback(HitTestResult result)
		{
			var p = result.VisualHit as FrameworkElement;

			if (p == null)
			{
				return HitTestResultBehavior.Continue;
			}
			_hitContext = p.DataContext as VisualInstance;
			if (_hitContext == null)
			{
				return HitTestResultBehavior.Continue;
			}
			return HitTestResultBehavior.Stop;
		}

		/// <summary />
		public static void CorrectCoordDeltaByAngle(ref double stepx, ref double stepy, double angle)
		{
			double newStepX = 0;
			double newStepY = 0;
			// корректируем на угол
			newStepX += stepx * Math.Cos(angle * Math.PI / 180);
			newStepY += stepx * Math.Sin(angle * Math.PI / 180);
			newStepX -= stepy * Math.Sin(angle * Math.PI / 180);
			newStepY += stepy * Math.Cos(angle * Math.PI / 180);
			stepx = newStepX;
			stepy = newStepY;
		}

		/// <summary />
		protected void DragDroppableElementMouseMove(object sender, MouseEventArgs e)
		{
			// A move with the button released drops any pending press, so a release that happened
			// elsewhere does not leave the drag armed.
			if (e.LeftButton != MouseButtonState.Pressed)
			{
					if (Mouse.Captured == VisualElement)
					{
						Mouse.Capture(null);
					}
					_mousePressed = false;
					_pos = null;
			}
			if (_mousePressed)
			{
				// If no press point was recorded, this position becomes the reference and nothing
				// moves yet.
				if (_pos == null)
				{
					_pos = e.GetPosition(VisualElement);
					return;
				}
				var p = e.GetPosition(VisualElement);
				// Movement of at most 1px on both axes is ignored. For example, a press at (10,10)
				// stays idle at (11,9) but starts at (12,10).
				if ((Math.Abs(_pos.Value.X - p.X) <= 1) && (Math.Abs(_pos.Value.Y - p.Y) <= 1))
					return;

				var currentPoint = e.GetPosition(VisualElement);
				var deltaX = currentPoint.X - _originThumbPoint.X;
				var deltaY = currentPoint.Y - _originThumbPoint.Y;
				
				if (!_transformStarted)
				{
					// Корректируем с учетом роторации
					CorrectCoordDeltaByAngle(ref deltaX, ref deltaY, VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Transform.Angle"));

					// This position becomes the origin for all later deltas in this drag.
					_originThumbPoint = currentPoint;
					// If the item cannot be selected, no transform starts. _mousePressed stays
					// set, so the next move tries again.
					if (!DragDropHelper.TrySelect(VisualInstance))
					{
						return;
					}

					_dragService = VisualInstance.FindService<ArrangeService>();
					if (_dragService != null)
					{
						_transformStarted = true;
						_dragService.StartTransform(VisualInstance.ItemInstance, new TransformEvents(TransformOperations.Move, deltaX, deltaY), null, null);
						if (VisualElement != null)
						{
							// Capture moves from the subtree to the element alone. Its loss is
							// what finishes the transform in MouseEventHandler.
							Mouse.Capture(VisualElement);
							Mouse.RemoveLostMouseCaptureHandler(VisualElement, MouseEventHandler);
							Mouse.AddLostMouseCaptureHandler(VisualElement, MouseEventHandler);
						}
					}
				}
				else
				{
					if (_dragService != null && VisualInstance != null)
					{
						// Later moves report the raw offset from the origin recorded at start.
						_dragService.ProcessTransform(VisualInstance.ItemInstance, new TransformEvents(TransformOperations.Move, deltaX, deltaY));
					}
				}

				e.Handled = true;
			}
			else
			{
				if (e.MouseDevice.Captured == this)
				{
					Mouse.Capture(null);
				}
				// Without a press, the origin is reset to (0,0).
				_originThumbPoint.X = 0;
				_originThumbPoint.Y = 0;
			}
		}

		#region IDisposable Members

        /// <summary />
		public void Dispose()
		{
			// Unsubscribing is harmless when the service was disabled and never subscribed.
			VisualInstance.VisualCreator.VisualElementCreated -= VisualCreatorVisualElementCreated;
			if (VisualElement != null)
			{
				VisualElement.PreviewKeyDown -= VisualElementKeyDown;
				VisualElement.MouseMove -= DragDroppableElementMouseMove;
				VisualElement.PreviewMouseLeftButtonUp -= DragDroppableElementMouseLeftButtonUp;
				VisualElement.MouseLeftButtonDown -= DragDroppableElementMouseLeftButtonDown;
			}
		}
		#endregion
	}
}
