/*
 * Imports a PLCopen XML project into a controller and its project library inside one undoable
 * transaction. Import runs the steps in order: user data types, then POUs, then global variables,
 * and all of them go through shared helpers that map PLCopen types onto value-type strings. Most
 * items are found by display name and reused, so importing again updates the existing items
 * instead of duplicating them. Global variables are the exception, because each import inserts
 * them anew. Enum variants are deleted and rebuilt on every import.
 */
using System;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using PLCOpenXML;

namespace SelbeLia.Controllers.Adapters.ImportPLCOpen
{
	public class ImportPLCOpenService
	{
		private readonly ItemInstance _controller;
		private ItemInstance _library;

		public ImportPLCOpenService(ItemInstance controller)
		{
			_controller = controller;
		}

		public void Import()
		{
			// Commit runs only after a successful import. Any exception is shown to the user, and
			// the whole transaction is rolled back.
			using (var trans = _controller.ActionManager.CreateTransaction("Импорт проекта"))
			{
				try
				{
					var uiService = SystemServices.Instance.GetService<IUIService>();

					var path = uiService.ChooseFile("Проект PLCopenXML (.XML)|*.XML");
					// A cancelled file choice returns from inside the using block, so the cache
					// refresh below is skipped.
					if (string.IsNullOrEmpty(path))
						return;

					var root = XmlSerializerCache.Load<project>(path);

					Import(root);

					trans.Commit();
				}
				catch (Exception e)
				{
					var uiService = SystemServices.Instance.GetService<IUIService>();
					uiService.Show("Ошибка импортирования", $"Ошибка : {e.Message}", e);
					trans.Rollback();
				}
			}
			// The cache is refreshed after both commit and rollback.
			_controller.ProjectInstance.ProjectCacheService.RefreshCache();
		}

		private void Import(project root)
		{
			var project = _controller.ProjectInstance;
			// _library must be set before any type or POU import, because both of them insert
			// items under it.
			_library = project.RootItem.FindChildByRefName(@"LibraryRoot/ProjectLibrary");

			if (root.types != null)
			{
				// User types are created before POUs and variables, which then refer to them by
				// type name.
				ImportUserDataTypes(root.types);

				ImportPous(root.types);
			}
			if (root.addData != null)
				ImportGlobalVars(root.addData);
		}

		private void ImportGlobalVars(addDataData[] data)
		{
			// Variables are always inserted as new Attribute items under the controller's
			// Parameters, with no lookup by name.
			var parentParametersItem = _controller.ManagementService.GetOrInsertChild("Parameters", true);
			foreach (var d in data)
			{
				var varLists = d?.Items;
				if (varLists != null)
					foreach (var list in varLists)
					{
						var variables = list.variable;
						if (variables != null)
							foreach (var v in variables)
							{
								var paramItem = parentParametersItem.ManagementService.InsertChild(SchemeTypes.Attribute, v.name);
								SetProperties(paramItem, v);
							}
					}
			}
		}

		#region user types

		private void ImportUserDataTypes(projectTypes types)
		{
			var utypes = types.dataTypes;
			if (utypes == null || !utypes.Any())
				return;
			var parent = _library.ManagementService.GetOrInsertChild("UserTypes", true);
			foreach (var d in utypes)
				ImportUserDataType(d, parent);
		}

		private void ImportUserDataType(projectTypesDataType dataType, ItemInstance userTypes)
		{
			var name = dataType.name;
			if (dataType.baseType == null)
				return;
			var baseType = dataType.baseType;
			switch (baseType.ItemElementName)
			{
				case ItemChoiceType1.@enum:
				{
					var enumType = baseType.Item as dataTypeEnum;
					if (enumType == null)
						return;

					// The enum is reused by name, but all its existing variants are deleted, so
					// the imported values replace them entirely.
					var enumItem = userTypes.FindChildByDisplayName(name) ?? userTypes.ManagementService.InsertChild(SchemeTypes.Enum, name);
					var childs = enumItem.GetAllChilds(false, false);
					foreach (var c in childs)
						c.ManagementService.Delete(false); //удаляем варианты

					var values = enumType.values;
					if (values == null)
						return;
					var vals = values.value;
					foreach (var v in vals)
					{
						// A null value ends the whole type import, so the values after it are not
						// added.
						if (v == null)
							return;

						var ei = enumItem.FindChildByDisplayName(v.name) ?? enumItem.ManagementService.InsertChild(SchemeTypes.EnumValue, v.name);
					}
					break;
				}
				case ItemChoiceType1.@struct:
				{
					var structType = baseType.Item as varListPlain;
					if (structType == null)
						return;

					// Struct fields are reused by name and retyped. Fields that are not in the
					// import are kept.
					var structParent = userTypes.FindChildByDisplayName(name) ?? userTypes.ManagementService.InsertChild(SchemeTypes.Struct, name);

					var vars = structType.variable;
					foreach (var v in vars)
					{
						if (v == null)
							return;

						var structField = structParent.FindChildByDisplayName(v.name) ?? structParent.ManagementService.InsertChild(SchemeTypes.StructField, v.name);
						SetDataType(structField, v.type);
					}
					break;
				}
			}
		}

		#endregion

		#region pous

		/// <summary>
		/// Functions and function blocks are imported first, and programs after them.
		/// </summary>
		private void ImportPous(projectTypes types)
		{
			var pous = types.pous;
			if (pous == null)
				return; // ПОУ нет

			var funcs = pous
				.Where(p => p.pouType != pouType.program);
			foreach (var f in funcs)
				ImportPou(f);

			var projs = pous
				.Where(p => p.pouType == pouType.program);

			foreach (var p in projs)
				ImportPou(p);
		}

		private void ImportPou(projectTypesPou pou)
		{
			ItemInstance parent;
			ItemType type;
			if (pou.pouType == pouType.program)
			{
				parent = AdapterUtils.GetOrCreateProgramsItem(_controller);
				type = SchemeTypes.ProgramST;
			}
			else
			{
				parent = _library.ManagementService.GetOrInsertChild("FunctionBlocks", true);
				type = pou.pouType == pouType.functionBlock ? SchemeTypes.FunctionBlockST : SchemeTypes.FunctionST;
			}

			// Existing POUs are looked up by display name, so importing again updates them in
			// place.
			var pouItem = parent.FindChildByDisplayName(pou.name);
			if (pouItem == null)
				pouItem = parent.ManagementService.InsertChild(type, pou.name);

			var pouService = pouItem.GetService<POUTypeService>();
			var algEditor = pouService.AlgoritmInstance;

			//Алгоритм -----------------------------------------------------------------
			var algTextBuilder = new StringBuilder();
			// Only ST bodies are collected, each followed by a newline, and other body languages
			// are skipped. The text replaces the editor text, which becomes empty when there is no
			// ST body.
			if (pou.body != null)
			{
				foreach (var b in pou.body)
				{
					switch (b.ItemElementName)
					{
						case ItemChoiceType.ST:
							algTextBuilder.AppendLine(((System.Xml.XmlElement)b.Item).InnerText);
							break;
						default:
							// (пока) игнорируем
							break;
					}
				}
			}
			algEditor.SetProperty(@"Designer.Font.Text", algTextBuilder.ToString());

			if (pou.@interface != null)
			{
				//Параметры
				var parent2 = pouItem.ManagementService.GetOrInsertChild(@"Parameters", true);

				//Локальные переменные
				var parent1 = pouItem.ManagementService.GetOrInsertChild(@"Declarations", true);

				//Возвращаемый параметр
				if (pou.@interface.returnType != null)
				{
					// The return type goes to the existing Result child of Parameters.
					var result = parent2.FindChildByRefName(@"Result");
					SetDataType(result, pou.@interface.returnType);
				}
				if (pou.@interface.Items != null)
				{
					foreach (var varList in pou.@interface.Items)
					{
						if (varList.variable == null)
							continue;

						// Local variables keep the Input default, but they go to Declarations,
						// which ignores the access type. Any other kind of list is skipped.
						var accessType = AccessTypes.Input;
						if (varList is projectTypesPouInterfaceLocalVars)
						{
						}
						else if (varList is projectTypesPouInterfaceInputVars)
						{
							accessType = AccessTypes.Input;
						}
						else if (varList is projectTypesPouInterfaceOutputVars)
						{
							accessType = AccessTypes.Output;
						}
						else if (varList is projectTypesPouInterfaceInOutVars)
						{
							accessType = AccessTypes.InOut;
						}
						else
							continue;

						foreach (var param in varList.variable)
						{
							switch (varList)
							{
								case projectTypesPouInterfaceLocalVars _:
									ImportDeclaration(parent1, param);
									break;
								default:
									ImportVar(parent2, param, accessType);
									break;
							}
						}
					}
				}
			}
		}

		private void ImportDeclaration(ItemInstance pouDeclarations, varListPlainVariable param)
		{
			// A derived type declares an instance of a user POU or type, while every other type
			// becomes a plain local variable.
			if (param.type.ItemElementName == ItemChoiceType1.derived)
			{
				ImportLocalPOUDeclaration(pouDeclarations, param);
			}
			else
			{
				ImportLocalVar(pouDeclarations, param);
			}
		}

		private void ImportLocalPOUDeclaration(ItemInstance pouDeclarations, varListPlainVariable param)
		{
			// Local POU Declaration

			var paramName = param.name;
			var item = pouDeclarations.FindChildByDisplayName(paramName);

			if (item == null)
			{
				item = pouDeclarations.ManagementService.InsertChild(SchemeTypes.POUDeclaration, paramName);
			}

			AddDataType(GetDerivedName(param.type.Item), item);			
		}

		private void ImportLocalVar(ItemInstance pouDeclarations, varListPlainVariable param)
		{
			// Local Var

			var paramName = param.name;
			var paramItem = pouDeclarations.FindChildByDisplayName(paramName);

			if (paramItem == null)
			{
				paramItem = pouDeclarations.ManagementService.InsertChild(SchemeTypes.LocalVar, paramName);
			}

			paramItem.SetProperty(SchemeProperties.AccessType, LocalAccessTypes.Local);
			SetProperties(paramItem, param);
		}

		private void ImportVar(ItemInstance pouParams, varListPlainVariable param, AccessTypes accessType)
		{
			// Parameter

			var paramName = param.name;
			var paramItem = pouParams.FindChildByDisplayName(paramName);
			if (paramItem == null)
				paramItem = pouParams.ManagementService.InsertChild(SchemeTypes.ProgramParam, paramName);

			// Only non-Input access is written, so a reused item keeps its current access type
			// when the import says Input.
			if (accessType!= AccessTypes.Input)
				paramItem.SetProperty(SchemeProperties.AccessType, accessType);

			SetProperties(paramItem, param);
		}


		#endregion


		/// <summary>
		/// Arrays become an ARRAY description and derived types become their name. Every other kind
		/// becomes its element name as text.
		/// </summary>
		private void SetDataType(ItemInstance paramItem, dataType dataType)
		{
			switch (dataType.ItemElementName)
			{
				case ItemChoiceType1.array:
				{
					AddDataType(GetArrayDescription(dataType.Item), paramItem);

					break;
				}
				case ItemChoiceType1.derived:
				{
					AddDataType(GetDerivedName(dataType.Item), paramItem);

					break;
				}
				default:
				{
					AddDataType(dataType.ItemElementName.ToString(), paramItem);
					break;
				}
			}
		}

		private string GetArrayDescription(object item)
		{
			var arr = item as dataTypeArray;
			if (arr == null)
				return "";

			//Строим строку
			string res = "ARRAY [";
			string dims = "";
			if (arr.dimension != null) //Перебор размерностей
			{
				foreach (var d in arr.dimension)
				{
					if (dims != "")
						dims += ",";
					dims += d.lower + ".." + d.upper;
				}
			}
			var baseTypeStr = arr.baseType.ItemElementName.ToString();
			if (arr.baseType.ItemElementName == ItemChoiceType1.derived)
				baseTypeStr = GetDerivedName(arr.baseType.Item); //Базовый тип - пользовательский
			res += dims + "] OF " + baseTypeStr;
			return res;
		}

		private string GetDerivedName(object item)
		{
			var d = item as dataTypeDerived;
			if (d == null)
				return "";
			return d.name;
		}

		private void AddDataType(string typeName, ItemInstance paramItem)
		{
			// An empty name from an unrecognized array or derived type leaves the item's current
			// value type unchanged.
			if (typeName == "")
				return;

			var vts = paramItem.GetService<ValueTypeService>();
			vts.ValueTypeString = typeName;
		}


		private void SetProperties(ItemInstance paramItem, varListPlainVariable param)
		{
			SetDataType(paramItem, param.type);

			// When documentation is present, its inner text becomes the item's comment.
			if (param.documentation != null)
				paramItem.SetProperty(CommonProperties.Comment, param.documentation.InnerText);
		}

	}
}
