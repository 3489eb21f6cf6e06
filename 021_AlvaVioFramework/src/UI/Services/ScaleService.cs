/*
 * Provides zoom for an editor's visual element through a Scale value that stays between 0.1 and 5
 * and raises change notifications for itself and its inverse. Mouse handlers are hooked to the
 * current visual element when the instance attaches, moved whenever the element is recreated, and
 * removed by Dispose. Right button or Ctrl plus the wheel zooms by about ten percent per notch,
 * and a middle click resets to 1. The ScaleAll, ScaleMore, ScaleLess and Scale100 commands also
 * assign through the same setter, so every change passes its checks.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Services
{
	/// <summary>
	/// Сервис визуального масштабирования.
	/// </summary>
	[DisplayName("Сервис масштабирования")]
	[Description("Отвечает за визуальное векторное масштабирование содержимого редакторов")]
	[ServiceDefinition(typeof(ScaleServiceConfig))]
	public class ScaleService : SingletonVisualService<ScaleService>, INotifyPropertyChanged, IDisposable
	{
		#region Поля
        /// <summary>
        /// Текущий масштаб.
        /// </summary>
        private double _scale = 1;
	    /// <summary>
	    /// Set when a wheel step changed the scale, and cleared on right-button release.
	    /// </summary>
	    private bool _scaleProceeded;

		#endregion

		#region core
        /// <summary>
        /// Обратный масштаб.
        /// </summary>
        public double InverseScale
        {
            // Divides by Scale, which the setter keeps at 0.1 or above, so the result stays
            // between 0.2 and 10.
            get { return 1 / Scale; }
        }

	    /// <summary>
	    /// Доступно ли масштабирвоание.
	    /// </summary>
	    public bool Enabled
	    {
            // The config is cast through object, and scaling is enabled unless the config's
            // DenyScale flag is set.
            get { return !((ScaleServiceConfig)(object)ServiceConfig).DenyScale; }
	    }

	    /// <summary>
	    /// Масштаб.
	    /// </summary>
	    public double Scale
	    {
	        get { return _scale; }
	        set
	        {
	            // While scaling is disabled, every assignment is dropped silently, including
	            // resets to 1.
	            if (!Enabled)
                {
                    return;
                }
	            // Zero or negative values are ignored, and positive ones are clamped, so 7 becomes
	            // 5 and 0.05 becomes 0.1.
	            if (value > 0)
	            {
                    if (value < 0.1)
                    {
                        value = 0.1;
                    }
                    if (value > 5)
                    {
                        value = 5;
                    }
                    _scale = value;
                    // Both notifications are raised on every accepted assignment, even when the
                    // clamped value equals the old one, because InverseScale is derived from Scale
                    // and has no setter of its own.
                    NotifyPropertyChanged("Scale");
                    NotifyPropertyChanged("InverseScale");
	            }   
	        }
	    }

        protected override void OnInstanceAttached()
        {
            // The element may already exist when the service attaches, so handlers are hooked now
            // in that case, and the creation event below covers later or replaced elements.
            if (VisualInstance.VisualCreator.IsElementCreated && VisualElement != null)
            {
                VisualElement.PreviewMouseDown += Parent_PreviewMouseDown;
                VisualElement.PreviewMouseWheel += Parent_PreviewMouseWheel;
                VisualElement.PreviewMouseRightButtonUp += parent_PreviewMouseRightButtonUp;
            }
            VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
        }

        void VisualCreator_VisualElementCreated(object sender, VisualEventArgs e)
        {
            // Handlers leave the previous element before joining the new one, so a replaced
            // element no longer forwards mouse input to this service.
            FrameworkElement feOld = e.OldValue as FrameworkElement;
            if (feOld != null)
            {
                feOld.PreviewMouseDown -= Parent_PreviewMouseDown;
                feOld.PreviewMouseWheel -= Parent_PreviewMouseWheel;
                feOld.PreviewMouseRightButtonUp -= parent_PreviewMouseRightButtonUp;
            }
            FrameworkElement feNew = e.NewValue as FrameworkElement;
            if (feNew != null)
            {
                feNew.PreviewMouseDown += Parent_PreviewMouseDown;
                feNew.PreviewMouseWheel += Parent_PreviewMouseWheel;
                feNew.PreviewMouseRightButtonUp += parent_PreviewMouseRightButtonUp;
            }
        }

        void Parent_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                // The service is found from the element the click came from, with the routed
                // source as fallback, so the reset applies to that instance's scale service, which
                // may be a different one from this.
                VisualInstance instance = EditorHelper.VisualInstance(e.OriginalSource);
                if (instance == null)
                    instance = EditorHelper.VisualInstance(e.Source);
                if (instance == null)
                    return;
                ScaleService scaleService = instance.FindService<ScaleService>(true);
                if (scaleService == null)
                    return;
                scaleService.Scale = 1;
            }
        }
        
        void parent_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_scaleProceeded)
            {
                _scaleProceeded = false;
            }
        }

        void Parent_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            VisualInstance instance = EditorHelper.VisualInstance(e.OriginalSource);
            if (instance == null)
                instance = EditorHelper.VisualInstance(e.Source);
            if (instance == null)
                return;
            ScaleService scaleService = instance.FindService<ScaleService>(true);
            if (scaleService == null)
                return;
            // Zoom applies only with the right button held or either Ctrl key down; otherwise the
            // wheel event passes on untouched.
            if (e.RightButton == MouseButtonState.Pressed || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Delta is 120 per notch, so one notch up gives rate 1.1 and takes scale 2 to 2.2,
                // and one notch down gives 0.9; the product still passes through the setter's
                // clamp.
                var rate = 1 + 0.1 * e.Delta / 120;
                var scale = scaleService.Scale*rate;
                scaleService.Scale = scale;
                _scaleProceeded = true;
                // Marking the event handled keeps the same wheel turn from also reaching the
                // element's ordinary wheel handlers, such as scrolling.
                e.Handled = true;
            }
        }

		public override bool CanExecuteCommand(string command, object commandParameter)
		{
			// Each scaling command is refused while scaling is disabled; other commands fall
			// through to the base class.
			switch (command)
			{
				case "ScaleAll":
					if (!Enabled)
						return (false);
					break;
				case "ScaleMore":
					if (!Enabled)
						return (false);
					break;
				case "ScaleLess":
					if (!Enabled)
						return (false);
					break;
				case "Scale100":
					if (!Enabled)
						return (false);
					break;
			}
			if (command == "ScaleAll")
			{
				// ScaleAll also needs a measurable viewport, which CanScaleAll checks.
				return (CanScaleAll());
			}
			return (base.CanExecuteCommand(command, commandParameter));
		}

		public override object ExecuteCommand(string command, object commandParameter)
		{
			switch (command)
			{
				case "ScaleAll":
					if (CanScaleAll())
					{
						ScaleAll();
					}
					break;
				case "ScaleMore":
					ScaleMore(commandParameter);
					break;
				case "ScaleLess":
					ScaleLess(commandParameter);
					break;
				case "Scale100":
					Scale = 1;
					break;
			}
			// The base implementation runs after every command, whether or not it was handled
			// here, and its result is what the caller gets.
			return (base.ExecuteCommand(command, commandParameter));
		}

		private bool CanScaleAll()
		{
			try
			{
				var viewportService = VisualInstance.FindService<ViewportService>(true);
				if (viewportService == null)
					return false;
				// Content sizes are divided by the current scale to get the unscaled size, as
				// ScaleAll does. A missing viewport service, a zero viewport side, a zero rate or
				// any exception all report false.
				var unscaledContentWidth = viewportService.ContentWidth/Scale;
				var unscaledContentHeight = viewportService.ContentHeight/Scale;
				if (viewportService.ViewportWidth != 0 && viewportService.ViewportHeight != 0)
				{
					var w = unscaledContentWidth/viewportService.ViewportWidth;
					var h = unscaledContentHeight/viewportService.ViewportHeight;
					var rate = Math.Max(w, h);
					if (rate == 0)
						return false;
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		
        /// <summary>
        /// Масштабировать содержимое окна редактора до вписывания редактируемого изображения.
        /// </summary>
        public void ScaleAll()
        {
			try
			{
                ViewportService viewportService = VisualInstance.FindService<ViewportService>(true);
                if (viewportService != null)
                {
					// Content of 2000 by 1000 at scale 2 is 1000 by 500 unscaled. In a 500 by 500
					// viewport, sw is 2 and sh is 1, so rate 2 gives Scale 0.5 and fits the larger
					// side.
					double w = viewportService.ContentWidth / Scale;
					double h = viewportService.ContentHeight / Scale;
					if (viewportService.ViewportWidth != 0 && viewportService.ViewportHeight != 0)
					{
						double sw = w / viewportService.ViewportWidth;
						double sh = h / viewportService.ViewportHeight;
						double rate = Math.Max(sw, sh);
						if (rate != 0)
						{
							Scale = 1/rate;
						}
					}
                }
            }
            catch(Exception e)
            {
                // Failures are logged and the scale is left unchanged.
                TimedTrace.WriteException(e);
            }
        }

        /// <summary>
        /// Уменьшить масштаб на 0.1.
        /// </summary>
        public void ScaleLess(object param)
        {
            try
            {
                // The step is absolute, not relative, and goes through the setter. At 0.15 the
                // result 0.05 is clamped to 0.1, and at 0.1 the result 0 is ignored.
                Scale -= 0.1;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }
        }

        /// <summary>
        /// Увеличить масштаб на 0.1.
        /// </summary>
        public void ScaleMore(object param)
        {
            try
            {
                // At 5 the result is clamped back to 5, so repeated calls stop there.
                Scale += 0.1;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }
        }

        #endregion

        #region IChangeNotifier
        public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged with the given name and does nothing when no handler is
		/// subscribed.
		/// </summary>
		protected void NotifyPropertyChanged(string name)
		{
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
		#endregion

		#region IDisposable
		public void Dispose()
		{
            // Reverses the subscriptions made in OnInstanceAttached and by the element-created
            // handler for the current element.
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            if (VisualElement != null)
            {
                VisualElement.PreviewMouseDown -= Parent_PreviewMouseDown;
                VisualElement.PreviewMouseWheel -= Parent_PreviewMouseWheel;
                VisualElement.PreviewMouseRightButtonUp -= parent_PreviewMouseRightButtonUp;
            }
        }
		#endregion
	}
}
