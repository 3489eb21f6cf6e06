/*
 * Describes the "RemoteData" JSON block: a request period and a list pairing local items with
 * items on another controller, chosen by controllerIndex.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Controllers.Services.ConfigurationService;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;
using AlvaVio.Framework.Core.Common;
using TranslatorST.Var;
using SelbeLia.Controllers.Adapters.Archives;

namespace SelbeLia.Controllers.Adapters.Archives
{
	public class RemoteDataBlockConfig : global::Controllers.Configuration.ExtraBlockConfig.ExtraBlockJSONData
	{
		public const string BlockName = "RemoteData";
		/// <summary>
		/// The period is stored in ticks of 100 ns, so the one-second default is 10,000,000.
		/// </summary>
		public long requestPeriod = TimeSpan.FromSeconds(1).Ticks;
		public List<RemoteItemDef> items = new List<RemoteItemDef>();

		public class RemoteItemDef
		{
			public long localId;
			public string localPath;
			public long remoteId;
			public string remotePath;
			public int controllerIndex;
		}
	}
}
