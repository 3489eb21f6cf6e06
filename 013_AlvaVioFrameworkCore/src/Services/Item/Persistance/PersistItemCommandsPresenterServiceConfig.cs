/*
 * XML form of the commands presenter configuration. RestoreObject copies DenyDrop and converts
 * each saved merged command through PersistMergedCommand.Load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Commands;
using System.ComponentModel;

namespace AlvaVio.Framework.Core.Services.Item.Persistance
{
	[XmlRoot("ItemCommandsPresenterService")]
	public class PersistItemCommandsPresenterServiceConfig : PersistServiceBaseConfig
	{
		[XmlArray]
		[XmlArrayItem("MergedCommand")]
		[DisplayName("Встроенные команды")]
		[Description("Список встроенных команд")]
		public List<PersistMergedCommand> MergedCommands { get; set; }

		[XmlAttribute]
		[DisplayName("Запрет DragDrop")]
		[Description("Запретить подключение DragDrop для встроенных команд")]
		public bool DenyDrop { get; set; }

		public override void RestoreObject(object obj, object context)
		{
			base.RestoreObject(obj, context);
			var res = (ItemCommandsPresenterServiceConfig)obj;
			var cmds = new List<MergedCommand>();
			if (MergedCommands != null)
				cmds.AddRange(MergedCommands.Select(v => v.Load()).Where(rule => rule != null));
			// With no saved list the result is an empty array, never null.
			res.MergedCommands = cmds.ToArray();
			res.DenyDrop = DenyDrop;
		}
	}
}
