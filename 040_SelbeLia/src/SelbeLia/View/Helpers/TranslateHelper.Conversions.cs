/*
 * Turns a view "conversion" element into ST converter descriptions and resolves ST type names into
 * IType objects. TranslateConvertation reads the value-type services of the source and target,
 * builds a HashConvertationType from the conversion's points and parameters, and fills in its ST
 * and interpolation types through GetItemTypesForConversation. It then sorts the points and passes
 * the result to CreateConvertationUsage, which reuses a matching type from the shared
 * _converterTypes list or adds a clone to it. GetDataType builds struct, array, enum, derived and
 * elementary types and caches them in the shared _dataTypes dictionary.
 * GetPathFromAttributeToStructField climbs struct and array fields to build a dotted path.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Library;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using TranslatorST;
using TranslatorST.Expression;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Model;
using SelbeLia.View.Model.DataModel;
using TranslatorST.DataTypes;
using TranslatorST.Auxiliary;
using SelbeLia.View.Properties;

namespace SelbeLia.View.Helpers
{
    using Resources = SelbeLia.View.Properties.Resources;
	public partial class TranslateHelper : IDisposable
	{
		/// <summary>Выполнить транслирование преобразований</summary>
		/// <param name="convertationInstance">Экземпляр элемента "преобразование"</param>
		/// <param name="sourceType">Тип источника конвертации</param>
		/// <param name="source">Источник конвертации</param>
		/// <param name="target">Приёмник конвертации</param>
		/// <param name="parentMnemo">Родительская мнемосхема</param>
		/// <param name="parent">Идентификатор родительского элемента</param>
		/// <param name="isLastConvertation">Флаг указывающий является ли эта конвертация конечной</param>        
		ConvertationUsage[] TranslateConvertation(ItemInstance convertationInstance, ItemInstance source, ItemInstance target, ItemInstance parentMnemo, BaseIDElement parent, string sourceType, bool isLastConvertation)
		{
			// These lists are set only when the value service has both a complex type and standard
			// values. A non-null list later makes GetIndex rewrite that side's point values.
			ObservableCollection<string> sourceStandartValues = null;
			ObservableCollection<string> targetStandartValues = null;

			// A missing end, a declaration inside an object, or a ViewDeclarationUsage source all
			// return null rather than an empty array.
			if (source == null || target == null) return null;

			ValueTypeService sourceValueService = source.GetService<ValueTypeService>();
			if (sourceValueService != null && sourceValueService.ComplexType != null && sourceValueService.StandartValues != null)
				sourceStandartValues = sourceValueService.StandartValues;

			ValueTypeService targetvValueService = target.GetService<ValueTypeService>();
			if (targetvValueService != null && targetvValueService.ComplexType != null && targetvValueService.StandartValues != null)
				targetStandartValues = targetvValueService.StandartValues;

			if (IsDeclarationInObject(source) || source.ItemType == ViewTypes.ViewDeclarationUsage) return null;

			HashConvertationType conv = new HashConvertationType(parent.ID)
			{
				ID = GetUID(convertationInstance, null, null, ""),
				InterpolateSource = convertationInstance.GetPropertyValue<bool>(ViewProperties.SourceInterpolated),
				InterpolateTarget = convertationInstance.GetPropertyValue<bool>(ViewProperties.TargetInterpolated),
				ValueFormat = convertationInstance.GetPropertyValue<string>(ViewProperties.ValueFormat),
			};

			List<ConvertationUsage> convertationUsages = new List<ConvertationUsage>();
			// The point-table branch runs unless the target is interpolated and the source is not.
			// That remaining case can only yield a format-based default conversion.
			if (conv.InterpolateSource || !conv.InterpolateTarget)
			{
				List<HashPoint> hashPoints = new List<HashPoint>();

				//Нулевая точка
				ItemInstance defaultParams = convertationInstance.OrderedChilds.FirstOrDefault(
					c => c.DisplayName == Resources.TranslateHelper_TranslateConvertation_Нулевая_точка);
				if (defaultParams != null)
					conv.DefaultValue = TranslateIndividualParameter(null, defaultParams.FindChildByDisplayName(Resources.TranslateHelper_TranslateConvertation_Приемник), parentMnemo, conv, null);

				List<Parameter> parameters = new List<Parameter>();

				// Children whose RefName is "Parameters" supply converter-wide parameters. Every
				// other child, the zero point included, is handled as a point.
				foreach (ItemInstance subInst in convertationInstance.OrderedChilds)
				{
					if (subInst.RefName == "Parameters")
					{
						foreach (ItemInstance param in subInst.OrderedChilds)
						{
							bool useForTable = param.GetPropertyValue<bool>(ViewProperties.UseForTableConvertation);

							// Parameters flagged for table conversion are skipped here. They are
							// collected per point in the non-interpolated branch instead.
							if (!useForTable)
							{
								Parameter par = TranslateConverterParameter(null, param, parentMnemo, conv, null);
								parameters.Add(par);
							}
						}

						// The list keeps growing across every "Parameters" child, so the last
						// assignment holds all of them.
						conv.Parameters = parameters.ToArray();
					}
					else
					{
						HashPoint sourceAndTargetValue = new HashPoint(conv.ID);
						List<Parameter> parametersPoints = new List<Parameter>();

						sourceAndTargetValue.ID = GetUID(subInst, parentMnemo, null, "");
						// The name joins the display name and the sibling index before
						// transliteration. For example, display name "P" at index 2 gives "P2".
						sourceAndTargetValue.Name = TransliteIdent(subInst.DisplayName + subInst.SiblingIndex);
						if (conv.InterpolateSource && !conv.InterpolateTarget)
						{
							// Source-only interpolation: each end is picked by DefId 1 or 2 first,
							// then by its localized display name.
							sourceAndTargetValue.SourceValue = TranslateIndividualParameter(null, subInst.Childs.FirstOrDefault(p => p.ManagementService.DefId == 1) ?? subInst.FindChildByDisplayName(Resources.TranslateHelper_TranslateConvertation_Источник), parentMnemo, sourceAndTargetValue, null, null, sourceValueService);
							sourceAndTargetValue.TargetValue = TranslateIndividualParameter(null, subInst.Childs.FirstOrDefault(p => p.ManagementService.DefId == 2) ?? subInst.FindChildByDisplayName(Resources.TranslateHelper_TranslateConvertation_Приемник), parentMnemo, sourceAndTargetValue, null, null, targetvValueService);

							if (sourceStandartValues != null)
								sourceAndTargetValue.SourceValue.Value = GetIndex(sourceValueService, sourceAndTargetValue.SourceValue.Value, source);
							if (targetStandartValues != null)
								sourceAndTargetValue.TargetValue.Value = GetIndex(targetvValueService, sourceAndTargetValue.TargetValue.Value, target);

							hashPoints.Add(sourceAndTargetValue);

							// The zero point stays in the list, and the same object is changed
							// after it was added. Its source becomes int.MinValue with no
							// connections, which happens after GetIndex has run.
							if (subInst == defaultParams)
							{
								sourceAndTargetValue.SourceValue.Connections = new Connection[0];
								sourceAndTargetValue.SourceValue.Value = int.MinValue.ToString();
							}
						}
						else if (subInst != defaultParams)
						{
							foreach (ItemInstance param in subInst.OrderedChilds)
							{
								if (param.ManagementService.DefId == 1 || param.DisplayName == Resources.TranslateHelper_TranslateConvertation_Источник)
									sourceAndTargetValue.SourceValue = TranslateIndividualParameter(null, param, parentMnemo, sourceAndTargetValue, null, null, sourceValueService);
								else if (param.ManagementService.DefId == 2 || param.DisplayName == Resources.TranslateHelper_TranslateConvertation_Приемник)
									sourceAndTargetValue.TargetValue = TranslateIndividualParameter(null, param, parentMnemo, sourceAndTargetValue, null, null, targetvValueService);
								else if (!conv.InterpolateSource && !conv.InterpolateTarget)
								{
									bool useForTable = param.GetPropertyValue<bool>(ViewProperties.UseForTableConvertation);
									if (useForTable)
									{
										Parameter par = TranslateConverterParameter(null, param, parentMnemo, sourceAndTargetValue, null);
										parametersPoints.Add(par);
									}
								}
							}

							sourceAndTargetValue.Parameters = parametersPoints.ToArray();

							if (sourceStandartValues != null)
								sourceAndTargetValue.SourceValue.Value = GetIndex(sourceValueService, sourceAndTargetValue.SourceValue.Value, source);
							if (targetStandartValues != null)
								sourceAndTargetValue.TargetValue.Value = GetIndex(targetvValueService, sourceAndTargetValue.TargetValue.Value, target);

							hashPoints.Add(sourceAndTargetValue);
						}
					}
				}

				conv.Points = hashPoints.ToArray();

				// The source type comes from the source item unless sourceType is passed in. Only
				// the last conversion in a chain takes the target's types from the target item.
				ValueTypeService sourceService = GetItemTypesForConversation(source, sourceType, ref conv.SourceSTType, ref conv.SourceInterpolationType);
				if (isLastConvertation)
					GetItemTypesForConversation(target, null, ref conv.TargetSTType, ref conv.TargetInterpolationType);
				else
				{
					// An intermediate conversion uses the TargetType property, defaulting to
					// STRING. Its TargetInterpolationType is left unset.
					conv.TargetSTType = convertationInstance.GetPropertyValue<string>(ViewProperties.TargetType);
					if (string.IsNullOrEmpty(conv.TargetSTType))
						conv.TargetSTType = "STRING";
				}

				// If either ST type is empty, a warning is logged against the parent of the
				// conversion and null is returned.
				if (String.IsNullOrEmpty(conv.SourceSTType) || String.IsNullOrEmpty(conv.TargetSTType))
				{
					WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs($"Некорректное преобразование для связи {source.FullNameWithId} -> {target.FullNameWithId}", ModelBridgeMessageTypes.Warning, convertationInstance.Parent.Id));
					return null;
				}

				try
				{
					// Analog source types are sorted by parsed number. Without a source service
					// the points are sorted as strings. Non-analog types with a service keep child
					// order.
					if (sourceService != null)
					{
						Type valueTypies = sourceService.NetValueType;
						if (AlvaVio.Library.TypeHlp.IsAnalogType(valueTypies))
							conv.Points = conv.Points.OrderBy(c => double.Parse(c.SourceValue.Value)).ToArray();
					}
					else
						conv.Points = conv.Points.OrderBy(c => c.SourceValue.Value).ToArray();
				}
				catch { }

				ConvertationUsage convUse = CreateConvertationUsage(conv);
				convertationUsages.Add(convUse);
			}
			else if (conv.ValueFormat != "")
			{
				// Only the identifying fields and the format are copied; no points or parameters
				// are carried over.
				DefaultValueConvertationType convDef = new DefaultValueConvertationType
				{
					ID = conv.ID,
					Name = conv.Name,
					Parent = conv.Parent,
					Tag = conv.Tag,
					ShortName = conv.ShortName,
					ValueFormat = conv.ValueFormat
				};
				ConvertationUsage convUse = CreateConvertationUsage(convDef);
				convertationUsages.Add(convUse);
			}

			if (convertationUsages.Count <= 0) return null;
			return convertationUsages.ToArray();
		}

		/// <summary>Получить тип данных для конвертации</summary>
		/// <param name="source">Элемент, тип которого требуется определить</param>
		/// <param name="sourceType">Тип данных для конвертации</param>
		/// <param name="convSTType">Тип данных для конвертации</param>
		/// <param name="convInterpolationType">Тип данных интерполяции</param>
		static ValueTypeService GetItemTypesForConversation(ItemInstance source, string sourceType, ref string convSTType, ref string convInterpolationType)
		{
			ValueTypeService sourceValueService = null;

			sourceValueService = source.GetService<ValueTypeService>();
			// An explicit sourceType sets only convSTType and leaves the interpolation type
			// untouched. Without a value service, neither ref changes.
			if (string.IsNullOrEmpty(sourceType))
			{
				if (sourceValueService != null)
				{
					Type sourceNetType = sourceValueService.NetValueType;
					convSTType = sourceValueService.ValueTypeStringST;

					// The order of checks matters: bool gives "boolean", analog types and enums
					// give "number", and other types are classed by their ValueTypeString.
					if (sourceNetType == typeof(bool))
						convInterpolationType = "boolean";
					else if (AlvaVio.Library.TypeHlp.IsAnalogType(sourceNetType))
						convInterpolationType = "number";
					else if (sourceValueService.IsEnum)
						convInterpolationType = "number";
					else
					{
						string sourceValueType = sourceValueService.ValueTypeString.ToUpper();
						if (sourceValueType.Contains("MATRIXCOLORTYPE"))
							convInterpolationType = "matrix";
						else if (sourceValueType.Contains("SOLIDCOLORTYPE") || sourceValueType.Contains("GRADIENTCOLORTYPE"))
							convInterpolationType = "brush";
						else
							convInterpolationType = "string";
					}
				}
			}
			else
				convSTType = sourceType;

			// The service is returned even when sourceType overrode the type, so the caller can
			// still use its NetValueType for sorting.
			return sourceValueService;
		}

		/// <summary>Создать ConvertationUsage для конвертации и всех её точек</summary>
		/// <param name="conv">Конвертация</param>
		ConvertationUsage CreateConvertationUsage(ConvertationType conv)
		{
			ConvertationType cType = null;
			// A linear search keeps the first stored type that equals conv apart from dynamic
			// parts. Otherwise a clone is stored, so later equal conversions share it.
			foreach (ConvertationType ct in _converterTypes)
			{
				if (conv.IsEqualExceptDynamic(ct))
				{
					cType = ct;
					break;
				}
			}
			if (cType == null)
			{
				cType = conv.CloneExceptDynamic();
				_converterTypes.Add(cType);
			}

			ConvertationUsage convUsage = new ConvertationUsage
			{
				Type = cType,
			};

			//Добавление точек для конвертации
			if (conv.Points != null)
			{
				List<HashPoint> pts = new List<HashPoint>();
				foreach (HashPoint pt in conv.Points)
				{
					// A usage carries only the points whose source or target is dynamized. If none
					// are, Points stays null.
					if (pt.SourceValue.IsDynamized || pt.TargetValue.IsDynamized)
						pts.Add(pt);
				}
				if (pts.Count != 0)
					convUsage.Points = pts.ToArray();
			}

			return convUsage;
		}

		/// <summary>Получить тип ST для элемента. Например для типа ST STRING ElementaryType.STRING будет возвращён</summary>
		/// <param name="complexType">Комплексный тип, который будет использоваться для конвертации для STRING</param>
		/// <param name="STType">STт-тип для которого требуется получить IType</param>
		IType GetDataType(ItemInstance complexType, string STType, ValueTypeService valueService = null)
		{
			// A null type name yields null, and so does a POU complex type below.
			if (STType == null) return null;

			IType dataType;

			if (complexType != null)
            {
				// Struct and alarm types are cached under the upper-cased name. Their fields are
				// resolved recursively from each child's value service, defaulting to STRING
				// without one.
				if (complexType.ItemType.Is(SelbeLia.Scheme.Common.SchemeTypes.Struct) || complexType.ItemType.Is(SelbeLia.Scheme.Common.SchemeTypes.BaseAlarmType))
				{
					string structTypes = STType.ToUpper();
					if (!_dataTypes.TryGetValue(structTypes, out dataType))
					{
						var to = new IgnoreKeyCaseDictionary<DataType>();
						var fieldRoles = new IgnoreKeyCaseDictionary<string>();
						foreach (ItemInstance inst in complexType.OrderedChilds)
						{
							string type = "STRING";
							ItemInstance complexChildType = null;
							var childValueService = inst.GetService<ValueTypeService>();
							if (childValueService != null)
							{
								type = childValueService.ValueTypeStringST;
								complexChildType = childValueService.ComplexType;
							}
							DataType dataTypeElem = (DataType)GetDataType(complexChildType, type, childValueService);
							// Field names are the child's RefName prefixed with "@" and
							// transliterated, and GetSubTypeName supplies each field's role.
							string name = TransliteIdent("@" + inst.RefName);
							to.Add(name, dataTypeElem);
							fieldRoles.Add(name, GetSubTypeName(inst, true));
						}
						dataType = new StructureType(STType, to)
						{
							FieldRoles = fieldRoles
						};
						_dataTypes.Add(structTypes, dataType);
					}
					return dataType;
				}

				// An array complex item with no service passed in supplies its own service for the
				// array branch.
				if (valueService == null && complexType.ItemType.Is(SchemeTypes.Array))
					valueService = complexType.GetService<ValueTypeService>();

				if (complexType.ItemType.Is(SchemeTypes.POUType))
				{
					return null;
				}
			}

			if (valueService != null && valueService.IsArray)
			{
				// An array is keyed by the complex item's Id when there is one, otherwise by the
				// upper-cased name.
				string arrayType = complexType == null ? STType.ToUpper() : complexType.Id.ToString();
				if (!_dataTypes.TryGetValue(arrayType, out dataType))
				{
					List<SubrangeType.Subrange> subranges = new List<SubrangeType.Subrange>();
					ArrayPresenter array = valueService.Array;
					// Each dimension becomes a DINT subrange from StartIndex to StartIndex +
					// Length - 1. For example, start 1 and length 10 give 1..10.
					foreach (ArrayPresenter.ArrayDimension ad in array.ArrayDimensions)
						subranges.Add(new SubrangeType.Subrange
									  {
										  BeginCnst = new TranslatorST.Expression.Constant(ElementaryType.DINT, ad.StartIndex),
										  EndCnst = new TranslatorST.Expression.Constant(ElementaryType.DINT, ad.StartIndex + ad.Length - 1)
									  });
					ValueTypeDef elem = array.GetArrayElementDef();
					ItemInstance complexInst = elem.ComplexTypeItem;
					// The element type is resolved recursively from the element definition's
					// complex item and type string.
					DataType dataTypeElem = (DataType)GetDataType(complexInst, elem.ValueTypeString);
					dataType = new ArrayType(STType, dataTypeElem, subranges);
					_dataTypes.Add(arrayType, dataType);
				}
				return dataType;
			}

			// All remaining names are cached by their upper-cased form.
			string dataTypePrimary = STType.ToUpper();
			if (!_dataTypes.TryGetValue(dataTypePrimary, out dataType))
			{
				#region Перечисления

				ProjectCacheService cacheService = _projectInstance.GetService<ProjectCacheService>();
				if (cacheService != null)
				{
					List<ItemInstance> enums = cacheService.GetItemsByType(SchemeTypes.Enum).ToList();
					// A project enum matches by its display name, or by the library-qualified
					// "Library.Name", compared in upper case.
					ItemInstance inst2 = enums.FirstOrDefault(c => c.DisplayName.ToUpper() == STType.ToUpper() ||
																 (c.FindParent(CommonItems.ExternalOrProjectLibrary)?.DisplayName + "." + c.DisplayName).ToUpper() == STType.ToUpper());
					if (inst2 != null)
						dataType = new EnumeratedType(STType, inst2.OrderedChilds.Select(c => (c.RefName).ToSTWhiteSpace()).ToList(), inst2.OrderedChilds.Select(c => c.DisplayName).ToList());
				}

				#endregion

				#region Дочерние типы

				// Enum and derived complex types are built from the item only when the value
				// service is not a type definition.
				if (dataType == null && valueService != null && !valueService.IsType && complexType != null)
				{
					if (complexType.ItemType.Is(SchemeTypes.Enum))
						dataType = new EnumeratedType(STType,
													  valueService.UnlocalizedEnumStandartValues.Select(s => s.ToSTWhiteSpace()).ToList(),
													  valueService.StandartValues.Select(s => s.ToSTWhiteSpace()).ToList());
					else if (complexType.ItemType.Is(SchemeTypes.Derived))
					{
						ValueTypeService complexValueService = complexType.GetService<ValueTypeService>();
						// A derived type resolves its base from the complex item's own type
						// string. It is then wrapped as an ElementaryType with that base.
						IType baseType = GetDataType(complexType, complexValueService.ValueTypeString);
						dataType = new ElementaryType(STType, baseType as ElementaryType, baseType as ElementaryType);
					}
				}
				if (dataType == null)
				{
					// Otherwise the name must be a built-in elementary type; an unknown name
					// throws InvalidOperationException.
					dataType = ElementaryType.GetITypeByName(STType);
					if (dataType == null)
						throw new InvalidOperationException("Type not found : " + STType);
				}
				#endregion

				// The entry is cached under the resolved type's own name, which may differ from
				// the requested key. The ContainsKey check avoids adding a duplicate.
				string dataTypeName = dataType.Name.ToUpper();
				if (!_dataTypes.ContainsKey(dataTypeName))
					_dataTypes.Add(dataTypeName, dataType);
			}
			return dataType;
		}

		/// <summary>Заменить полный путь в структуре на относительный</summary>
		/// <param name="inst">Конечный элемент в структуре</param>
		/// <param name="relativePath">Возвращаемый путь до этого элемента относительно его родителя</param>
		bool GetPathFromAttributeToStructField(ref ItemInstance inst, ref string relativePath)
		{
			ItemInstance attrSource = inst;
			StringBuilder attrShortName = new StringBuilder();
			// The loop climbs while the item is a struct or array field, prepending each level
			// with a dot. For example, field "b" inside struct field "a" yields "a.b".
			while (attrSource != null && (attrSource.ItemType.Is(SchemeTypes.StructField) || attrSource.ItemType.Is(SchemeTypes.ArrayField)))
			{
				if (attrShortName.Length > 0)
					attrShortName.Insert(0, ".");
				// An array element is written as its parent's sub-type name followed by the
				// element's sibling index in brackets.
				if (attrSource.ItemType.Is(SchemeTypes.ArrayField))
					attrShortName.Insert(0, string.Format("{0}[{1}]", GetSubTypeName(attrSource.Parent, true), attrSource.SiblingIndex));
				else
					attrShortName.Insert(0, TransliteIdent(attrSource.DisplayName));
				attrSource = attrSource.Parent;
			}
			// If the chain runs out of parents, false is returned and both refs are left
			// unchanged.
			if (attrSource == null)
				return false;

			// On success, inst becomes the first ancestor that is not a field. If inst was not a
			// field, the path is empty and inst is unchanged.
			relativePath = attrShortName.ToString();
			inst = attrSource;
			return true;
		}
	}
}
