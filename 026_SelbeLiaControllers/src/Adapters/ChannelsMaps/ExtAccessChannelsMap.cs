/*
 * Turns the external channels under the host item into one external-access task in the controller
 * configuration, and exports that task as a CSV map for the user or as XML. CreateConfig must run
 * first: it resolves each channel's linked pin, Modbus type, addresses and access rights into task
 * parameters. It keeps the task in _createdTask only when at least one parameter was produced, and
 * SaveAsXml depends on that. The CSV export instead rebuilds the configuration through the
 * controller's configuration service and reads the first ExtAccessTask found there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Controllers.Configuration;
using Controllers.Protocols;
using Controllers.Protocols.ModbusMaster;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Hlp;
using SelbeLia.Scheme.Common;
using SelbeLiaLib;
using Microsoft.Win32;

namespace SelbeLia.Controllers.Adapters.ChannelsMaps
{
	public class ExtAccessChannelsMap : SystemItemAdapterBase
	{
		/// <summary>
		/// Set only by CreateConfig, and only when the built task has parameters, so it stays null
		/// when there are no valid channels.
		/// </summary>
		private ExtAccessTask _createdTask;
		public const string RefName = "ExtAccessChannelsMap";

		private const string ActionSaveExternalAccessMap = "Создать карту Modbus...";

		public bool TaskCreated => CreatedTask != null;

		public ExtAccessTask CreatedTask => _createdTask;

		public override void CreateConfig(ControllerConfiguration config)
		{			
			ExtAccessTask retTask = new ExtAccessTask(config, 0);

			var ctrlName = HostItem.FullName;

			foreach (var item in HostItem.UngroupedChilds)
			{
				try
				{
					// Children of any other type are skipped, so only external channels become
					// task parameters.
					if (!item.ItemType.Is(SelbeLiaTypes.ExternalChannel))
						continue;

					var rwatype = item.GetPropertyValue<SelbeLia.Types.RWAccessTypes>(SchemeProperties.RWAccessType);
					var valueType = item.GetPropertyValue<ValueTypeWithDefault>(SelbeLiaProperties.ExternalChannelValueType);
					var modAddr = item.GetPropertyValue<int>(SelbeLiaProperties.ExternalChannelModbusAddress);
					var iecAddr = item.GetPropertyValue<int>(SelbeLiaProperties.ExternalChannelIEC104Address);
					var pinItem = (ItemInstance)null;
					GlobalPinDef pinDef = null;
					GlobalPinDef pinDefOut = null;
					var parentid = (int)item.Id;

					// Only the first Reference link is used. With no link, pinItem stays null, and
					// a global pin keyed by the channel's own Id is added further down.
					var linked = item.FollowLink(CommonLinks.Reference).FirstOrDefault();
					if (linked != null)
					{
						if (linked.ItemType.Is(SelbeLiaTypes.Channel))
						{
							pinItem = linked.FindChildByRefName("Input");
							var pinItemOut = linked.FindChildByRefName("Output");
							// A channel with only an output exposes its output pin as the main
							// pin, and pinItemOut is then the same item.
							if (pinItem == null) // для каналов, где только выход
								pinItem = pinItemOut;
							else
							{
								if (pinItemOut == null)
								{
									// для каналов где только вход, можно записать только для ремонтных целей
									// однако выводить в задачу не нужно
									// значит rwatype игнорируем.
									rwatype = SelbeLia.Types.RWAccessTypes.Read;
								}
							}
							// When the channel has no Input, pinItem and pinItemOut are the same
							// Output child, so both lookups target one item.
							pinDef = config.FindGlobalPin(pinItem); // глобальная переменная (атрибут всегда)
							pinDefOut = config.FindGlobalPin(pinItemOut, false); // глобальная переменная (атрибут всегда)
							if (pinDef == null && config.Errors != null)
							{
								// A missing pin is reported but does not stop the item: further
								// down, a fallback global pin is created for it.
								config.Errors.Add(SystemMessage.GetMessage(new CompileError(string.Format("'{0}' ссылается на параметр, не назначенный в задачу : '{1}'", item.FullName, linked.FullName))
								{
									Tag = item,
									Module = item.FullName,
									ShortModule = item.DisplayName
								}, "SelbeLia.Program.POUType"));
							}
						}
						else
						{
							// When the link points to something other than a channel, that item
							// itself is the pin, so both lookups use the same item.
							pinItem = linked;
							pinDef = config.FindGlobalPin(linked); // глобальная переменная (атрибут всегда)
							pinDefOut = config.FindGlobalPin(linked, false); // глобальная переменная (атрибут всегда)
							if (pinDef == null && config.Errors != null)
							{
								config.Errors.Add(SystemMessage.GetMessage(new CompileError(string.Format("'{0}' ссылается на атрибут, не назначенный в задачу : '{1}'", item.FullName, linked.FullName))
								{
									Tag = item,
									Module = item.FullName,
									ShortModule = item.DisplayName
								}, "SelbeLia.Program.POUType"));
							}
						}
					}

					ModbusValueType mvalType;
					// Default takes the type from the linked pin's attribute value type, or from
					// Целый when there is no pin. Any explicit choice is cast straight to
					// ModbusValueType, so the two enums must keep matching values.
					if (valueType == ValueTypeWithDefault.Default)
					{
						if (pinItem != null)
						{
							var atritem = AdapterUtils.GetAttrValueItem(pinItem);
							mvalType = ModbusValueTypeConvertor.FromType(atritem.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>().NetValueType);
						}
						else
						{
							mvalType = ModbusValueType.Целый;
						}
					}
					else
					{
						mvalType = (ModbusValueType)valueType;
					}

					// Strips the host's full name plus one separator character. For host "A" and
					// item "A.B.C", the identifier is "B.C".
					var identifier = item.FullName.Substring(ctrlName.Length + 1);
					// Fallback pin keyed by the external channel's own Id (pin 0, PT_POUT), typed
					// from the chosen Modbus type.
					if (pinDef == null)
						pinDef = config.AddGlobalPin(new PinIDInItem(parentid, 0, PinTypes.PT_POUT, ItemPinType.Direct), ModbusValueTypeConvertor.ToType(mvalType), true);

					// The last argument is true only for Read access, and an input-only channel
					// was forced to Read above.
					var task = retTask.AddTaskParam(pinDef, pinDefOut, parentid, identifier, mvalType, modAddr, (SelbeLia.Types.RWAccessTypes)rwatype == SelbeLia.Types.RWAccessTypes.Read);
                    task.Iec104Address = iecAddr;

					// для задачи накопления истории - по адресу
					if (pinItem != null && pinItem.GetPropertyValue<bool>(SchemeProperties.Historizing))
					{
						task.Historizing = true;
						config.HasHistorizingExternalPins = true;
					}
				}
				catch (Exception ex)
				{
					// The exception is logged and reported per item, and the loop moves on to the
					// remaining channels.
					TimedTrace.WriteException(false, ex, item.FullNameWithId);
					config.Errors.AddError($"Ошибка внешнего канала {item.FullName} : {ex.Message}", item, MessageType.Error, "SelbeLia.Program.POUType");
				}
			}

			// An empty task is neither kept nor added to the configuration.
			if (retTask.TaskParams.Length > 0)
			{
				_createdTask = retTask;
				config.Tasks.Add(retTask);
			}

		}

		public override string[] GetCustomActionsList()
		{
			List<string> retList = new List<string>();
			retList.Add(ActionSaveExternalAccessMap);
			return retList.ToArray();
		}

		public override object DoCustomAction(string action)
		{
			if (action == ActionSaveExternalAccessMap)
			{
				DoSaveExternalAccessMap();
			}
			return null;
		}

		private void DoSaveExternalAccessMap()
		{
			// Shows a save dialog and writes one CSV row per task parameter, using semicolons as
			// separators and code page 1251.
			SaveFileDialog fileDialog = new SaveFileDialog();

			//Стартовый фильтр
			fileDialog.FileName = HostItem.FullName + ".csv";
			fileDialog.DefaultExt = ".csv";
			fileDialog.Filter = @"Список параметров CSV (.csv)|*.csv";

			if (fileDialog.ShowDialog() != true)
				return;

			var controller = HostItem.FindParent(SelbeLiaTypes.Controller);
			var configService = (controller).GetService<SelbeLia.Controllers.Services.ConfigurationService.ControllerConfigurationService>();
			// Uses the configuration returned by the service, not _createdTask. A null result is
			// shown as a project compilation error.
			var config = configService.GetOrCreateConfig();
			if (config == null)
			{
				configService.ItemInstance.ProjectInstance.GetService<IUIService>()?.Show("Создания карты Modbus", @"Возникли ошибки при компиляции проекта. Необходимо выполнить проверку проекта.");
				return;
			}

			var extTask = config.Tasks.OfType<ExtAccessTask>().FirstOrDefault();
			if (extTask == null)
				return;


			using (var sw = new StreamWriter(fileDialog.FileName, false, System.Text.Encoding.GetEncoding(1251)))
			{
				bool addByteOrderCol = true; // MT_0010795

				if (addByteOrderCol)
					sw.WriteLine("Name;Region;Address;DataType;Access;ByteOrder;Comment");
				else
					sw.WriteLine("Name;Region;Address;DataType;Access;Comment");

				var ctrlItem = HostItem.FindParent(SelbeLiaTypes.Controller);
				var etherUplevel = ctrlItem.FindChildByRefName(@"Protocols/EthernetUpperLevel");

				// The Ethernet upper-level protocol setting gives the byte order, and
				// _0_1_2_3_4_5_6_7 is the fallback passed in.
				var modbusFormat = AdapterUtils.GetSettingValue(etherUplevel, @"ModbusBytesFormat", Modbus8BFormat._0_1_2_3_4_5_6_7);

				foreach (var task in extTask.TaskParams)
				{
					// Логический values map to the standardized name of ЛогическаяЯчейка, and
					// every other type maps to РегистрХранения.
					var standardRegion = ModbusParamTypeStaticConverter.ToModbusStandardizedName(task.MBType == ModbusValueType.Логический ? ModbusParamType.ЛогическаяЯчейка : ModbusParamType.РегистрХранения); // Поменяли регистры всегда пишем

					var baseType = ModbusValueTypeConvertor.ToString(task.MBType);
					// Each dot in the identifier becomes "{g}", so "B.C" is written as "B{g}C".
					var cleanName = task.ident.Replace(".", @"{g}");

					var access = task.EnableWrite ? "ReadWrite" : "ReadOnly";

					var item = HostItem.ProjectInstance.ItemById(task.ExtAccessID);
					var input = "";
					if (item != null)
					{
						input = item.GetPropertyValue<string>(CommonProperties.Comment) ?? "";
						// Line breaks in the comment become spaces so that each parameter stays on
						// one CSV row.
						input = input.Replace('\n', ' ').Replace('\r', ' ');
					}

					// Drops the underscores from the enum name, so _0_1_2_3_4_5_6_7 becomes
					// "01234567".
					var byteOrder = modbusFormat.ToString().Replace(@"_", "");

					if (addByteOrderCol)
						sw.WriteLine($"{cleanName};{standardRegion};{task.MBAddress};{baseType};{access};{byteOrder};{input}"); // MT_0010795
					else
						sw.WriteLine($"{cleanName};{standardRegion};{task.MBAddress};{baseType};{access};{input}");
				}
			}
		}

		public void SaveAsXml(string file)
		{
			// Throws when CreateConfig has not produced a task.
			if (CreatedTask == null)
				throw new InvalidOperationException();

			// Each task parameter becomes an ExtChannel built with the task's configuration, and
			// the root object is serialized to the given file.
			var root = new ExtChannelsRoot
			{
				ExtChannels = CreatedTask.TaskParams.Select(item => new ExtChannel(item, (ControllerConfiguration)CreatedTask.Config)).ToArray()
			};

			XmlSerializerCache.Save(root , file);
		}

		/// <summary>
		/// Root object for the XML export that holds the channel array.
		/// </summary>
		public class ExtChannelsRoot
		{
			public ExtChannel[] ExtChannels;
		}		
	}
}
