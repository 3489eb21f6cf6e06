using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Store;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.Services
{
	[Browsable(false)]
	[DisplayName("Сервис деклараций POU")]
	[ServiceDefinition(typeof(POUDeclarationServiceConfig))]
	public class POUDeclarationService : BasePOUService
	{
		/// <summary>
		/// The weight this service claims for the display-name suffix. Requests that already carry
		/// a higher weight are left alone.
		/// </summary>
		private const int ValueWeight = 200;

		public ItemInstance POUType => ItemInstance.FollowLink(CommonLinks.Reference).FirstOrDefault();

		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();
			// Paired with the unsubscribe in Dispose.
			ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
		}

		public System.Collections.Generic.IEnumerable<ItemInstance> PouUsages => ItemInstance.FollowLink(CommonLinks.Reference, LinkDirection.Backward);

		/// <summary>
		/// удаляется ссылающийся компонент
		/// </summary>
		protected override void OnInternalDelete(NotifyItemLinkChangedEventEventArgs e)
		{
			// Every usage that references this declaration is deleted along with it.
			base.OnInternalDelete(e);
			//вместе с инстансом декларации надо удалить соответствующий инстанс из всех POUUsage
			foreach (var itemInstance in PouUsages.ToArray())
			{
				// Usages already deleted in the same recorded action are skipped, so nothing is
				// deleted twice.
				if (!e.IsRecordedActionInScope(itemInstance))
				{
					var pouUsageServ = itemInstance.GetService<POUUsageService>();
					if (pouUsageServ != null&&!itemInstance.DeletingItem)
						itemInstance.ManagementService.Delete(false);
				}

			}
		}

		/// <summary>
		/// в таблице у декларации есть ещё не динамическая колонка — собственно имя декларации.
		/// там будет всего одно свойство, 'выдающее' доп. инфу: имя пин-кода, к которому привязана декларация
		/// </summary>
		private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
		{
			// Only requests without a property attribute are handled.
			if (e.PropertyDefAttribute != (PropertyDefAttribute)0)
				return;

			//имя
			if (e.PropertyType == CommonProperties.ExtendedDisplayName)
			{
				//вес значения гарантирует, что свойство будет рассчитано, только если мы первые его рассчитываем
				if (e.ValueWeight <= ValueWeight)
				{
					
					// The linked usage, if any, is appended to the name, for example " [Usage1]".
					// A declaration with no link keeps its plain name.
					var pouUsage = e.Item.FollowLink(CommonLinks.Reference).FirstOrDefault();
					if (pouUsage != null)
					{
						e.SetValue(" [" + pouUsage.DisplayName + "]", ValueWeight, e.Item);
					}
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			ItemInstance.PropertyRequested -= ItemInstance_PropertyRequested;
		}
	}
}
