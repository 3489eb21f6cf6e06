/*
 * Provides the Firebird version-converter service and its configuration class. The service's
 * conversion step copies the properties of each link type found in the TYPES table into a
 * LINKTYPES row. It takes the flags from the type registered in TypesManager under the same name.
 * The configuration class only ties the converter to its XML-persisted config.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Data.Common;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.VersionConverter
{
	/// <summary>
	/// Конвертер версий хранилища Firebird
	/// </summary>
	[ServiceDefinition(typeof(FirebirdStoreVersionConverterServiceConfig))]
	public class FirebirdStoreVersionConverterService : DbStoreVersionConverterService
	{
		public void WriteLinkTypes(DbDriver driver) // повторяет методы DbStoreService для работы с типами связей, так как они по типу нужны только для этапа конвертации, то не буду добавлять их в DbStoreService
		{
			var fb = (FirebirdDriver)driver;
			// Selects only the rows whose KIND is the Link type kind, with the kind bound as a
			// SmallInt.
			var cmd = fb.CreateCommand("SELECT TYPEID, NAME FROM TYPES WHERE KIND=@kind");
			fb.AddParameter(cmd, 0, "@kind", FirebirdSql.Data.FirebirdClient.FbDbType.SmallInt, (short)TypeKind.Link);
			using (var r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var typeId = ConversionUtils.Convert<int>(r[0]);
					var name = (string)r[1];
					// Link types stored in the database but not known to TypesManager by name are
					// skipped, so no LINKTYPES row is written for them.
					var lt = TypesManager.Instance.TryGetType(TypeKind.Link, name);
					if (lt == null) continue;

					// переносим свойства типа связи в таблицу LINKTYPES
					var lt2 = (LinkType)lt;
					// A new insert command is created for each link type, each time on the same
					// driver while the outer reader is still open. Boolean flags are stored as
					// SmallInt 1 or 0.
					var cmd2 = fb.CreateCommand(
						  "INSERT INTO LINKTYPES(TYPEID, SINGLETARGET, SINGLESOURCE, ALLOWPARENTCHILD) "
						+ "VALUES(@typeId, @singleTarget, @singleSource, @allowParentChild)");
					fb.AddParameter(cmd2, 0, "@typeId", FirebirdSql.Data.FirebirdClient.FbDbType.Integer, typeId);
					fb.AddParameter(cmd2, 1, "@singleTarget", FirebirdSql.Data.FirebirdClient.FbDbType.SmallInt, lt2.SingleTarget ? 1 : 0);
					fb.AddParameter(cmd2, 2, "@singleSource", FirebirdSql.Data.FirebirdClient.FbDbType.SmallInt, lt2.SingleSource ? 1 : 0);
					fb.AddParameter(cmd2, 3, "@allowParentChild", FirebirdSql.Data.FirebirdClient.FbDbType.SmallInt, lt2.CanConnectParentChild ? 1 : 0);
					cmd2.ExecuteNonQuery();
				}
			}
		}

		public void ChangePOUUsageParamTypes(DbDriver driver)
		{
			var fb = (FirebirdDriver)driver;
		}
	}

	/// <summary>
	/// Конфигурация конвертера версий хранилища Firebird
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.VersionConverter.Persistance.PersistFirebirdStoreVersionConverterServiceConfig))]
	public class FirebirdStoreVersionConverterServiceConfig : DbStoreVersionConverterServiceConfig
	{
	}
}
