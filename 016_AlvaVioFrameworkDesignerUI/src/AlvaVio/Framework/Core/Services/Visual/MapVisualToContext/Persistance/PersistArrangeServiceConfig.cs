/*
 * Holds the arrange-service settings as XML attributes under the ArrangeService root and copies
 * them onto an ArrangeServiceConfig when it is restored. RestoreObject casts its target and copies
 * the boolean flags and the PositionRule one by one. It then turns the Margin text into a
 * Thickness, or uses a uniform default, and parses ElementsPath only when it has text.
 */
using AlvaVio.Framework.Core.Services.Base;
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using System.Windows;

namespace AlvaVio.Framework.Core.Services.Visual.MapVisualToContext.Persistance
{
	/// <summary />
	[XmlRoot("ArrangeService")]
	public class PersistArrangeServiceConfig : PersistServiceBaseConfig
	{
		/// <summary />
		[DisplayName("Производить валидацию пересечения элементов")]
		[XmlAttribute]
		public bool ValidateIntersection { get; set; }

		/// <summary />
		[DisplayName("Отображать позицию при перетаскивании")]
		[XmlAttribute]
		public bool ShowPosition { get; set; }

		/// <summary />
		[DisplayName("Отображать размер при перетаскивании")]
		[XmlAttribute]
		public bool ShowSize { get; set; }

		/// <summary />
		[DisplayName("Отображать угол при перетаскивании")]
		[XmlAttribute]
		public bool ShowAngle { get; set; }

		/// <summary />
		[DisplayName("Правило поведения, если конечная позиция занята")]
		[XmlAttribute]
		public PositionRule PositionRule { get; set; }

		/// <summary />
		[DisplayName("Коррекция при вставке")]
		[XmlAttribute]
		public bool CorrectOnAdd { get; set; }

        /// <summary />
        [XmlAttribute]
        public string Margin { get; set; }

        /// <summary />
        [XmlAttribute]
        public bool Disable { get; set; }

        /// <summary />
        [XmlAttribute]
		public string ElementsPath { get; set; }

		/// <summary />
		public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            // The direct cast throws InvalidCastException if obj is not an ArrangeServiceConfig,
            // so this class can only restore that config type.
            var config = ((ArrangeServiceConfig)obj);
            config.ValidateIntersection = ValidateIntersection;
            config.ShowAngle = ShowAngle;
            config.ShowPosition = ShowPosition;
            config.ShowSize = ShowSize;
            config.PositionRule = PositionRule;
            config.CorrectOnAdd = CorrectOnAdd;
            config.Disable = Disable;
            // Margin is in ThicknessConverter text form. "8" gives 8 on every side, and "2,4"
            // gives 2 left and right and 4 top and bottom. Four values go left, top, right,
            // bottom. A null or empty attribute takes the uniform default below instead.
            if (!String.IsNullOrEmpty(Margin))
            {
                config.Margin = (Thickness)(new ThicknessConverter().ConvertFrom(Margin));
            }
            else
            {
                // устанавливаем размер обзвоны в 5px по умолчанию
                config.Margin = new Thickness(5);
            }
            base.RestoreObject(obj, context);
			// A missing or empty ElementsPath leaves config.ElementsPath unchanged; a present one
			// is parsed with a null second argument.
			if (!String.IsNullOrEmpty(ElementsPath)) {
				config.ElementsPath = ItemXPath.Parse(ElementsPath, null);
			}
        }
	}
}
