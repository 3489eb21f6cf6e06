using AlvaVio.Library;
using AvalonDock;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI
{
	/// <summary>
	/// Коллекция окон отображения содержимого документов, проиндексированная по сущностям проекта.
	/// </summary>
	public class DocumentContentCollection : IndexedCollection<VisualInstance, DocumentContent>
	{
		/// <summary>
		/// Определяет визуценцию сущностей проекта для окна отображения содержимого документа <see cref="DocumentContent"/>.
		/// </summary>
		/// <param name="item">Окно отображения содержимого документа <see cref="DocumentContent"/>.</param>
		/// <returns>Визуценция сущностей проекта для указанного окна.</returns>
		protected override VisualInstance GetKeyForItem(DocumentContent item)
		{
			// A document whose DataContext is not a VisualInstance gets a null key.
			return item.DataContext as VisualInstance;
		}
	}
}
