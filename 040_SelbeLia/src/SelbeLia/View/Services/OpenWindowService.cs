/*
 * Lets a user add, under the item this service is attached to, copies of the parameters of a
 * window reached through the item's WindowID child. GetAddSubcommands lists one AddItem command
 * per eligible parameter, with that parameter as its argument, and ExecuteCommand turns such a
 * command into a new ViewAccessParam child.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.View.Services
{
	[ServiceDefinition(typeof(OpenWindowServiceConfig))]
	public class OpenWindowService : ItemService
	{
		public OpenWindowService()
			: base()
		{
		}

		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();
		}

		public override object ExecuteCommand(string command, object commandParameter)
		{
			// The new child copies display name, subtype name and value settings of the given
			// parameter; base handling still runs for AddItem afterwards.
			if (command == "AddItem")
			{
				var mnemo = commandParameter as ItemInstance;
				if (mnemo != null)
				{
					var win = this.ItemInstance.ManagementService.InsertChild(ViewTypes.ViewAccessParam);
					win.DisplayName = mnemo.DisplayName;
                    win.SetProperty(CommonProperties.SubTypeName, mnemo.SubTypeName);

                    var valueSrcSrv = mnemo.GetService<ValueTypeService>();
                    var valueDstSrv = win.GetService<ValueTypeService>();
                    if (valueSrcSrv != null)
                    {
                        valueDstSrv.ValueTypeString = valueSrcSrv.ValueTypeString; // Must be filled earlier
                        valueDstSrv.Value = valueSrcSrv.Value;
                    }
				}
			}

			return base.ExecuteCommand(command, commandParameter);
		}

		public override Command[] GetSubcommands(Command command)
		{
			var name = command.CommandName;

			if (name == "AddItem")
			{
				return this.GetAddSubcommands();
			}

			return base.GetSubcommands(command);
		}

		public Command[] GetAddSubcommands()
		{
			var result = new List<Command>();

			// Expects a child named "WindowID"; if it is missing, no link is followed and
			// no subcommands are offered.
			var windowId = this.ItemInstance.OrderedChilds.FirstOrDefault(c => c.SubTypeName == "WindowID");

			// Path to the parameters: WindowID child, its first OutLink target (the window), that
			// window's first InLink source (the mnemo), then the mnemo's ViewService parameter
			// node.
			var win = windowId != null ? windowId.FollowLink(SelbeLia.Scheme.Common.SchemeLinks.OutLink).FirstOrDefault() : null;
			if (win != null)
			{
				var mnemo = win.FollowLink(SelbeLia.Scheme.Common.SchemeLinks.InLink).FirstOrDefault();
				if (mnemo != null)
				{
					var vs = mnemo.GetService<ViewService>();
					if (vs != null)
					{
						foreach (var par in vs.ParametersNode.OrderedChilds)
						{
							// Parameters are matched by DisplayName only, so one already added
							// under the same name is not offered again.
							var exists = this.ItemInstance.OrderedChilds.FirstOrDefault(c => c.DisplayName == par.DisplayName);
							if (exists == null)
							{
								var valueSrv = par.GetService<ValueTypeService>();
								// Parameters without a ValueTypeService are offered; ones with it
								// only when CanChangeValue is true.
								if (valueSrv == null || valueSrv.CanChangeValue)
								{
									var command = new Command();
									command.CommandName = "AddItem";
									command.CommandParameter = par;
									command.Executor = this;
									command.DisplayName = par.DisplayName;

									result.Add(command);
								}
							}
						}
					}
				}
			}

			return result.ToArray();
		}
	}
}
