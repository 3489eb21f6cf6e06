/*
 * Receives data for a visual function block's pins in multi-pin mode. Each real value change marks
 * the owning VisualFBBase for update and reports the pin before the base handler runs.
 */
using System;
using System.Runtime.InteropServices;

namespace FB.VisualFB
{
	/// <summary>
	/// Класс пинов визуального ФБ.
	/// </summary>
    [ComVisible(true), Guid("6A2FFC23-DF81-42e9-9BF6-E9B285A8D9E9")]
    public class VisualFBPins : StaticFBBase
    {
        private readonly VisualFBBase _visualFbBase;

        public VisualFBPins(VisualFBBase visualFBBase)
		{
			// Multi-pin mode is set before the owner is stored, as part of construction.
			_useMultiPinMode = true;
            _visualFbBase = visualFBBase;
        }

        /// <summary>
        /// Обработчик при изменении данных на пине.
        /// </summary>
        protected override void OnPinReceive(int pinID, bool valueChanged)
        {
            // Pin receives without a value change skip the update request and go straight to the
            // base handler.
            if (valueChanged)
            {
                _visualFbBase.SetNeedUpdate();
                _visualFbBase.OnVisualPinChanged(pinID);
            }
            base.OnPinReceive(pinID, valueChanged);
		}
	}
}
