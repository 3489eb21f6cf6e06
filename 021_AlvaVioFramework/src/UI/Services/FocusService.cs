/*
 * Keeps one project-wide focused VisualInstance and announces changes to it through
 * PropertyChanged. Assigning FocusedElement ignores disposed instances and raises a notification
 * only when the reference actually changes. ClearFocus asks the focused item's ItemFocusService to
 * drop focus before emptying the field.
 */
using System;
using System.ComponentModel;
using JetBrains.Annotations;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Designer.UI.Services;

namespace AlvaVio.Framework.UI.Services
{
	/// <summary>
	/// Сервис фокусировки объекта.
	/// </summary>
	[DisplayName("Сервис фокусировки уровня проекта")]
    [ServiceDefinition(typeof (FocusServiceConfig))]
	public class FocusService: VisualService, INotifyPropertyChanged, IDisposable
	{
		private VisualInstance _elToSet = null;
		private VisualInstance _focusedElement = null;
		private Boolean _internalchange;

        /// <summary>
        /// Сфокусированный объект
        /// </summary>
        public VisualInstance FocusedElement
		{
			get { return _focusedElement; }
			set 
			{
                if (value != null && value.Disposed)
                    return;

				// Staged in _elToSet so SetFocus can compare it with the current element;
				// assigning the instance that is already focused is a no-op and raises no event.
				_elToSet = value; 
				SetFocus();
			}
		}

		#region Работа с фокусом

		public void Dispose()
		{
		    // Detaches every subscriber and drops both references; no final notification is sent.
		    PropertyChanged = null;
		    _focusedElement = null;
		    _elToSet = null;
		}

		private void SetFocus()
		{
			if(_focusedElement != _elToSet)
			{
				_focusedElement = _elToSet;

				NotifyPropertyChanged("FocusedElement");
			}
		}
		
		public void ClearFocus()
		{
			if (_internalchange)
				return;

			// While this flag is set, any nested ClearFocus call returns at once, so the unfocus
			// request below cannot start a second clearing pass.
			_internalchange = true;

			if (_focusedElement != null && !_focusedElement.Disposed)
			{
                var focusService = _focusedElement.GetService<ItemFocusService>();
                if (focusService != null)
				    focusService.IsFocused = false;
			}

			// Set directly, so when the element has no ItemFocusService, no PropertyChanged is
			// raised for this clearing.
			_focusedElement = null;

			_internalchange = false;
		}

		#region INotifyPropertyChanges implementation

		public event PropertyChangedEventHandler PropertyChanged; 

		protected void NotifyPropertyChanged([NotNull] String name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
		#endregion
		#endregion
    }
}
