/*
 * Item service configuration that holds a single Path string and is persisted as XML through
 * PersistVarContextDebugServiceConfig, as the attribute specifies.
 */
using System;
using AlvaVio.Library.Persistence;
using System.Windows;
using SelbeLia.Controllers.RT.Services.Persistance;

namespace SelbeLia.Controllers.RT.Services
{
	[SerializationType(SerializationType.Xml, typeof(PersistVarContextDebugServiceConfig))]
	public class VarContextDebugServiceConfig : AlvaVio.Framework.Core.Services.Item.ItemServiceConfig
	{
		public String Path;
	}
}
