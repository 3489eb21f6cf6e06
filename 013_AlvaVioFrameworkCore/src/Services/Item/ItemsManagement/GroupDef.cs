/*
 * Holds the commands, child items and full path of one group; the constructor creates both
 * collections empty, so a new instance starts with non-null lists.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
	public class GroupDef
	{
		public List<Command> AddCommands { get; set; }
		public ItemInstanceCollection Childs { get; set; }
		public string FullPath { get; set; }

		public GroupDef()
		{
			AddCommands = new List<Command>();
			Childs = new ItemInstanceCollection();
		}
	}
}
