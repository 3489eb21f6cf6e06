/*
 * Keeps an XML-stored resource name and resolves it lazily to a WPF Effect from the running
 * application's resources.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Effects;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
	/// <summary>
	/// Эффект
	/// </summary>
	public class PersistEffect
	{
		/// <summary>
		/// Название ресурса
		/// </summary>
		[XmlAttribute]
		[DisplayName("Ресурс эффекта")]
		public string ResourceName { get; set; }

		/// <summary>
		/// Эффект
		/// </summary>
		public Effect Effect { get { return _effect ?? (_effect = Load()); } }

		/// <summary>
		/// Returns null when there is no Application, the name is empty, the resource is not an
		/// Effect, or the lookup throws.
		/// </summary>
		private Effect Load()
		{
			if (Application.Current == null)
				return null;

			try
			{
				if (!string.IsNullOrEmpty(ResourceName))
					return Application.Current.TryFindResource(ResourceName) as Effect;
				return null;
			}
			catch
			{
                return null;
            }
        }

        /// <summary>
        /// A null result is not kept, so each later read of Effect tries again.
        /// </summary>
        private Effect _effect;
	}
}
