/*
 * Translates journal items and their helper parts into translator module objects.
 * AddElementaryTypes and TranslateJournalTypes fill the shared _dataTypes table with two HMI
 * colour types, the system types and the HMI.RowStyle structure. TranslateJournal turns a
 * journal's three row-style instances into rows through TranslateRow, then moves each row's
 * parameters into a RowStyle-typed pseudo-parameter on the element. TranslateFilter and
 * ConditionsToString read condition children through GetUnlocalizedJournalEnum and join them into
 * one filter expression string. Setters, methods and element copies draw new IDs from GetUID or
 * the decrementing GeneratorUID counter, and SetTypeByConnection looks items up in
 * _projectInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.DataModel.Themes;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Metadata;
using Action = SelbeLia.View.Model.DataModel.Action;

namespace SelbeLia.View.Helpers
{
    using Resources = SelbeLia.View.Properties.Resources;
    /// <summary>
    ///   Класс, содержащий функции для трансляции элементов модели в объекты
    ///   стандартного модуля.
    /// </summary>
    public partial class TranslateHelper : IDisposable
    {
        #region Методы

        #region Вспомогательные методы

        /// <summary>
        ///   Копирует параметры из исходного элемента до целевого 
        /// элемента
        /// </summary>
        /// <param name = "from">Исходный элемент</param>
        /// <param name = "to">Целевой элемент</param>
        private void CopyParameters(Element from, Element to)
        {
            // When the source has no parameter array, the target's parameters stay as they are.
            // Otherwise the target's array is fully replaced, and only the parameters whose role
            // passes Parameter.IsWindowParameter are carried over.
            if (from.Parameters != null)
            {
                List<Parameter> list = new List<Parameter>();

                //роль 
                foreach (Parameter parameter in
                    from.Parameters.Where(c => Parameter.IsWindowParameter(c.Role)))
                {
                    Parameter clone = parameter.Clone();
                    // The post-decrement assigns the counter's current value and then lowers it,
                    // so each clone gets its own ItemID. For example, a counter at -10 gives
                    // clones -10 and -11 and is left at -12.
                    clone.ID.ItemID = GeneratorUID--;
                    // Both the Parent link and the ID's Owner are pointed at the target, so the
                    // clone belongs to the target element and not to the source.
                    clone.Parent = to.ID;
                    clone.ID.Owner = to.ID;
                    list.Add(clone);
                }

                // Any parameters the target held before are dropped, and only the cloned window
                // parameters remain.
                to.Parameters = list.ToArray();
            }
        }

        /// <summary>
        ///   Заменяет UID элемента и всех подчинённых ему элементов
        /// </summary>
        private void ReplaceUID(Element element, UID newUID)
        {
            // Only the Parent link of each direct child in the six collections is rewritten; the
            // children keep their own IDs. Deeper descendants point at those unchanged child IDs,
            // so they need no update. A null collection is skipped.
            element.ID = newUID;
            if (element.Elements != null)
                foreach (Element child in element.Elements)
                    child.Parent = newUID;
            if (element.Events != null)
                foreach (Event child in element.Events)
                    child.Parent = newUID;
            if (element.Methods != null)
                foreach (Method child in element.Methods)
                    child.Parent = newUID;
            if (element.Parameters != null)
                foreach (Parameter child in element.Parameters)
                    child.Parent = newUID;
            if (element.Resources != null)
                foreach (Resource child in element.Resources)
                    child.Parent = newUID;
            if (element.Triggers != null)
                foreach (Trigger child in element.Triggers)
                    child.Parent = newUID;
        }

        /// <summary>
        /// Удалить из списка events те события, которые уже определены в
        /// экземпляре
        /// </summary>
        /// <param name="typeElement">Элемент, из которого берётся список
        /// исходных событий</param>
        /// <param name="events">Список событий, которые нужно удалить</param>
        private static void RemoveTypeEvents(Element typeElement, List<Event> events)
        {
            // The loop runs over a snapshot because removing from the list while enumerating it
            // directly would throw. If the type element has no events, nothing is removed.
            foreach (Event eo in events.ToArray())
            {
                if (typeElement.Events != null)
                    foreach (Event ei in typeElement.Events)
                    {
                        // After the first match the event is already gone from the list, so the
                        // inner loop stops, and later duplicates in the type element do not
                        // matter.
                        if (ei.IsEqual(eo))
                        {
                            events.Remove(eo);
                            break;
                        }
                    }
            }
        }

        #endregion

        /// <summary>
        ///   Добавляет в список существующих типов встроенные в 
        /// трансляторе типы
        /// </summary>
        private void AddElementaryTypes()
        {
            // Both colour types are declared as STRING-based elementary types with no further
            // argument. They are what TranslateJournalTypes later requests by name for the border,
            // background and text colour fields.
            ElementaryType[] eTypes =
                new[]
                    {
                        new ElementaryType(
                    "HMI.SolidColorType", ElementaryType.STRING, ElementaryType.ANY_STRING, null), 
                        new ElementaryType(
                    "HMI.GradientColorType", ElementaryType.STRING, ElementaryType.ANY_STRING, null)
                    };

            // Keys are upper-cased here, for example "HMI.SOLIDCOLORTYPE", while the system types
            // below keep their keys as given.
            foreach (ElementaryType t in eTypes)
                _dataTypes.Add(t.Name.ToUpper(), t);
            
            foreach (KeyValuePair<string, DataType> kvp in
                SchemeRefNames.SystemTypes.AllTypes)
            {
                _dataTypes.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        ///   Трансляция типов журналов.
        /// </summary>
        private void TranslateJournalTypes()
        {
            var fields = new IgnoreKeyCaseDictionary<DataType>();

            fields.Clear();
            // Every field name gets an "@" prefix before transliteration, the same form
            // TransliteEventField produces for event fields. The ten fields are typed as follows:
            // RowHeight and FontName as STRING, BorderThickness as LREAL, FontSize as BYTE, the
            // three font flags as BOOL, and the colour fields as HMI colour types.
            fields.Add(TransliteIdent("@RowHeight"), (DataType)GetDataType(null, "STRING", null));
            fields.Add(TransliteIdent("@BorderThickness"), (DataType)GetDataType(null, "LREAL", null));
            fields.Add(TransliteIdent("@BorderColor"), (DataType)GetDataType(null, "HMI.SolidColorType", null));
            fields.Add(TransliteIdent("@BackgroundColor"), (DataType)GetDataType(null, "HMI.GradientColorType", null));
            fields.Add(TransliteIdent("@FontName"), (DataType)GetDataType(null, "STRING", null));
            fields.Add(TransliteIdent("@FontSize"), (DataType)GetDataType(null, "BYTE", null));
            fields.Add(TransliteIdent("@TextColor"), (DataType)GetDataType(null, "HMI.SolidColorType", null));
            fields.Add(TransliteIdent("@FontItalic"), (DataType)GetDataType(null, "BOOL", null));
            fields.Add(TransliteIdent("@FontBold"), (DataType)GetDataType(null, "BOOL", null));
            fields.Add(TransliteIdent("@FontUnderlined"), (DataType)GetDataType(null, "BOOL", null));

            DataType[] eTypes =
                new DataType[] 
                    {
                        new StructureType("HMI.RowStyle", fields, null) 
                        {
                            // Each field's role is set to its own transliterated name, because the
                            // dictionary maps every key to itself.
                            FieldRoles = new IgnoreKeyCaseDictionary<string>(fields.Keys.ToDictionary(s => s, s => s))
                        }
                    };

            // The single structure is registered under the upper-case key "HMI.ROWSTYLE".
            // TranslateJournal uses that type name for its three pseudo-parameters.
            foreach (DataType t in eTypes)
                _dataTypes.Add(t.Name.ToUpper(), t);
        }

        /// <summary>
        ///   Трансляция для элементов типа журнал
        /// </summary>
        /// <param name = "element">Исходный элемент</param>
        /// <param name="inst">Экземпляр</param>
        /// <param name="parentMnemo">Родительская мнемосхема</param>
        /// <param name="resources">Список ресурсов</param>
        /// <param name="options">Настройки трансляции</param>
        private void TranslateJournal(
            Journal element,
            ItemInstance inst,
            ItemInstance parentMnemo,
            List<Resource> resources,
            BuildOptions options)
        {
            // A journal without a JournalService is left untouched: no pseudo-parameters are added
            // and none of its columns or styles are cleared.
            JournalService journalService = inst.GetService<JournalService>();
            if (journalService == null)
                return;

            //RowStyles
            ItemInstance rowStyleInst = journalService.RowStyle;
            // Each of the three styles goes through TranslateRow with the journal element as
            // parent. A missing style instance yields an empty Row whose Parameters are never
            // filled, which is why the child loops below check for null.
            element.RowStyle = TranslateRow(
                inst,
                rowStyleInst,
                parentMnemo,
                options,
                resources,
                element);

            //SelectedRowStyle
            ItemInstance selectedRowStyleInst = journalService.SelectedRowStyle;
            element.SelectedRowStyle = TranslateRow(
                inst,
                selectedRowStyleInst,
                parentMnemo,
                options,
                resources,
                element);

            //HeaderRowStyle
            ItemInstance headerRowStyleInst = journalService.HeaderRowStyle;
            element.HeaderRowStyle = TranslateRow(
                inst,
                headerRowStyleInst,
                parentMnemo,
                options,
                resources,
                element);

            // The pseudo-parameter takes over the row's parameters as child values. Each child is
            // re-parented to the pseudo-parameter's ID, so it no longer hangs under the Row, which
            // is cleared below.
            Parameter filters = CreatePseudoParameter(
                "",
                "RowStyle",
                "RowStyle",
                null,
                element,
                "HMI.RowStyle");
            filters.ChildValues = element.RowStyle.Parameters;
            if (filters.ChildValues != null)
                foreach (Parameter child in filters.ChildValues)
                    child.Parent = filters.ID;

            Parameter selectedFilters = CreatePseudoParameter(
                "",
                "SelectedRowStyle",
                "SelectedRowStyle",
                null,
                element,
                "HMI.RowStyle");
            selectedFilters.ChildValues = element.SelectedRowStyle.Parameters;
            if (selectedFilters.ChildValues != null)
                foreach (Parameter child in selectedFilters.ChildValues)
                    child.Parent = selectedFilters.ID;

            Parameter headerFilters = CreatePseudoParameter(
                "",
                "HeaderRowStyle",
                "HeaderRowStyle",
                null,
                element,
                "HMI.RowStyle");
            headerFilters.ChildValues = element.HeaderRowStyle.Parameters;
            if (headerFilters.ChildValues != null)
                foreach (Parameter child in headerFilters.ChildValues)
                    child.Parent = headerFilters.ID;

            //Добавление к параметрам
            var parameters =
                new List<Parameter>(element.Parameters)
                    {
                        filters,
                        selectedFilters,
                        headerFilters
                    };

            // The three pseudo-parameters are appended after the element's existing parameters.
            // Those existing parameters must be a non-null array, because the List constructor
            // throws on null.
            element.Parameters = parameters.ToArray();

            //Не используемые элементы
            element.Conditions = null;
            // Conditions, both column sets and the three row objects are cleared. From here on,
            // the row styles exist only as the pseudo-parameters added above.
            element.TableColumns = null;
            element.LegendColumns = null;
            element.SelectedRowStyle = null;
            element.HeaderRowStyle = null;
            element.RowStyle = null;
        }

        /// <summary>
        ///   Трансляция условия фильтра
        /// </summary>
        /// <param name = "inst">Экземпляр условия журнала</param>
        /// <param name="parentMnemo">Родительская мнемосхема</param>
        /// <returns>Фильтр журнала</returns>
        private Filter TranslateFilter(ItemInstance inst, 
            ItemInstance parentMnemo)
        {
            // A null instance gives an empty Filter rather than null, so the caller always gets an
            // object back.
            Filter rtn = new Filter();
            if (inst == null)
                return rtn;

            //Имя
            rtn.Name = inst.DisplayName;

            //Можно выключить
            rtn.CanDisable = inst.GetPropertyValue<bool>(JournalProperties.CanDisable);

            //Включен по умолчанию
            rtn.Enabled = inst.GetPropertyValue<bool>(JournalProperties.Enabled);

            //Блок фильтра
            rtn.Condition = ConditionsToString(inst, parentMnemo);

            return rtn;
        }

        /// <summary>
        /// Возвращает нелокализированное значение перечисления
        /// </summary>
        private static T GetUnlocalizedJournalEnum<T>(
            ItemInstance inst,
            string propertyTypeName)
        {
            // The value is read from the instance attached under propertyTypeName, or from inst
            // itself when nothing is attached. Without an ItemPropertiesSetService the result is
            // default(T), for example null for string or the zero member of an enum.
            ItemPropertiesSetService propSet = inst.GetService<ItemPropertiesSetService>();
            if (propSet != null)
            {
                ItemInstance otherInst = null;
                propSet.GetAttachedPropertyValue(propertyTypeName, ref otherInst);
                if (otherInst == null)
                    otherInst = inst;

                object colType = ValueTypeDef.GetValueForParameter(otherInst);
               
                // For message-field and condition-field subtypes, the raw value is passed through
                // FieldValueService.UnlocalizeAlarmField together with the original inst before
                // conversion. Note that this is inst, not the attached instance.
                if (otherInst.SubTypeName == JournalProperties.MessageField || otherInst.SubTypeName == JournalProperties.ConditionField)
                    colType = FieldValueService.UnlocalizeAlarmField(inst, colType.ToString());

                return ConversionUtils.Convert<T>(colType);
            }
            return default(T);
        }

        /// <summary>
        /// Трансляция условий в блок
        /// </summary>
        private string ConditionsToString(ItemInstance inst, ItemInstance parentMnemo)
        {
            // Each ordered child is one condition. Its ConditionType selects how it is built, and
            // any type other than Compare, OfType or RelatedTo is skipped without a log entry.
            List<string> conditions = new List<string>();

            foreach (ItemInstance cond in inst.OrderedChilds)
            {
                ConditionTypes condType = GetUnlocalizedJournalEnum<ConditionTypes>(cond, JournalProperties.ConditionType);
                if (condType == ConditionTypes.Compare)
                {
                    var condInst = new CompareCondition();

                    string compType = GetUnlocalizedJournalEnum<string>(cond, JournalProperties.CompareType);
                    condInst.CompareType = compType;
                    // The field name goes through TransliteEventField, so the first operand
                    // carries the same "@" prefix form used for row-style and row fields.
                    condInst.Operand1 = TransliteEventField(GetUnlocalizedJournalEnum<string>(cond, JournalProperties.ConditionField));

                    // For this field the value text is compared with the On, Off and Ack resource
                    // strings and mapped to "1", "2" or "3". Any other text assigns no second
                    // operand, which is then reported below.
                    if (condInst.Operand1 == "UpdateType")
                    {
                        string strVar = GetUnlocalizedJournalEnum<string>(cond, JournalProperties.ConditionValue);
                        if (strVar == Resources.FieldValueService_On)
                            condInst.Operand2 = "1";
                        else if (strVar == Resources.FieldValueService_Off)
                            condInst.Operand2 = "2";
                        else if (strVar == Resources.FieldValueService_Ack)
                            condInst.Operand2 = "3";
                    }
                    else
                        condInst.Operand2 = GetUnlocalizedJournalEnum<string>(cond, JournalProperties.ConditionValue);

                    // Each missing operand is logged separately, so a condition missing both
                    // produces two errors for the same item.
                    if (string.IsNullOrEmpty(condInst.Operand1))
                    {
                        WriteCodeGeneratorLog(
                                              new ModelBridgeMessageEventArgs(
                                                  Resources.TranslateHelper_TranslateFilter_Не_задано_поле_в_условии_сравнения__Условие_проигнорировано,
                                                  ModelBridgeMessageTypes.Error,
                                                  cond.Id));
                    }

                    if (string.IsNullOrEmpty(condInst.Operand2))
                    {
                        WriteCodeGeneratorLog(
                                              new ModelBridgeMessageEventArgs(
                                                  Resources.TranslateHelper_TranslateFilter_Не_задано_значение_в_условии_сравнения__Условие_проигнорировано,
                                                  ModelBridgeMessageTypes.Error,
                                                  cond.Id));
                    }

                    // Only a condition with both operands set is dumped into the list; the others
                    // are logged and left out of the expression.
                    if (!string.IsNullOrEmpty(condInst.Operand1) && !string.IsNullOrEmpty(condInst.Operand2))
                    {
                        conditions.Add(condInst.Dump());
                    }
                }
                else if (condType == ConditionTypes.OfType)
                {
                    var condInst = new OfTypeCondition();
                    // Only the first item reached by the forward Reference link is used, and its
                    // Id becomes the message type. With no such link, an error is logged and the
                    // condition is dropped.
                    ItemInstance typeInst = cond.FollowLink(
                        CommonLinks.Reference,
                        LinkDirection.Forward).FirstOrDefault();
                    if (typeInst != null)
                    {
                        condInst.Type = typeInst.Id;
                        conditions.Add(condInst.Dump());
                    }
                    else
                    {
                        WriteCodeGeneratorLog(
                            new ModelBridgeMessageEventArgs(
                                Resources.TranslateHelper_TranslateFilter_Не_задан_тип_сообщения_в_условии_проверки_типа_сообщения__Условие_проигнорировано,
                                ModelBridgeMessageTypes.Error,
                                cond.Id));
                    }
                }
                else if (condType == ConditionTypes.RelatedTo)
                {
                    var condInst = new RelatedToCondition();
                    // This follows the same Reference link as the OfType branch, but the target's
                    // Id is stored as OperandUID instead.
                    ItemInstance typeInst = cond.FollowLink(
                        CommonLinks.Reference,
                        LinkDirection.Forward).FirstOrDefault();
                    if (typeInst != null)
                    {
                        condInst.OperandUID = typeInst.Id;
                        conditions.Add(condInst.Dump());
                    }
                    else
                    {
                        WriteCodeGeneratorLog(
                            new ModelBridgeMessageEventArgs(
                                Resources.TranslateHelper_TranslateFilter_Не_задано_отношение_в_условии_проверки_отношения_сообщения__Условие_проигнорировано,
                                ModelBridgeMessageTypes.Error,
                                cond.Id));
                    }
                }
            }

            string rtnOp;
            // The join operator comes from the filter's parent, so all filters under one parent
            // share it. Any value other than And, including the default returned when no property
            // service exists, gives " or ".
            UnionTypes unionType = GetUnlocalizedJournalEnum<UnionTypes>(inst.Parent, JournalProperties.UnionType);
            if (unionType == UnionTypes.And)
                rtnOp = " and ";
            else
                rtnOp = " or ";

            var sb = new StringBuilder();
            // The operator is placed before every entry after the first. For example, "A", "B" and
            // "C" under And give "A and B and C", and an empty list gives an empty string.
            for (int i = 0; i < conditions.Count; ++i)
            {
                if (!string.IsNullOrEmpty(conditions[i]))
                {
                    if (i > 0)
                        sb.Append(rtnOp);
                    sb.Append(conditions[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Трансликт имени поля события и добавление к нему
        /// служебного символа
        /// </summary>
        /// <param name="fieldName">Имя поля</param>
        private string TransliteEventField(string fieldName)
        {
            // The "@" is added before transliteration, so the whole marked name, for example "@"
            // plus "Time", goes through TransliteIdent as one identifier.
            return TransliteIdent("@" + fieldName);
        }

        /// <summary>
        /// Трансляция строки журнала
        /// </summary>
        /// <param name="owner">Родитель</param>
        /// <param name="inst">Экземпляр</param>
        /// <param name="parentMnemo">Родительская мнемосхема</param>
        /// <param name="options">Опции трансляции</param>
        /// <param name="resources">Список ресурсов</param>
        /// <param name="parent">Родительский элемент</param>
        private Row TranslateRow(
            ItemInstance owner,
            ItemInstance inst,
            ItemInstance parentMnemo,
            BuildOptions options,
            List<Resource> resources,
            BaseIDElement parent)
        {
            // The row is parented to the given element even when inst is null; in that case it is
            // returned with no name, ID or parameters set.
            Row rtn = new Row(parent.ID);
            if (inst == null)
                return rtn;

            // Name and ShortName are both the instance Id as a string, the module ID comes from
            // GetUID, and Tag keeps the raw Id.
            rtn.Name = inst.Id.ToString();
            rtn.ShortName = inst.Id.ToString();
            rtn.ID = GetUID(inst);
            rtn.Tag = inst.Id;

            var rowParams = new List<RowParameter>();
            foreach (ItemInstance child in inst.OrderedChilds)
            {
                // Each child is translated as a RowParameter with the journal instance as owner
                // and the row as parent. Children that yield null are skipped.
                var param = TranslateParameter<RowParameter>(
                    owner,
                    null,
                    child,
                    parentMnemo,
                    rtn,
                    null,
                    null,
                    false,
                    null,
                    null,
                    null
                    );
                if (param != null)
                {
                    rowParams.Add(param);

                    //field
                    string field = TransliteEventField(child.GetPropertyValue<string>(
                        JournalProperties.MessageField));
                    // The MessageField property is tried first, and the Field property is used
                    // only when that result is empty.
                    if (string.IsNullOrEmpty(field))
                        field = TransliteEventField(child.GetPropertyValue<string>(
                            JournalProperties.Field));
                    if (!string.IsNullOrEmpty(field))
                    {
                        // A field-bound parameter drops its child values. Its type is then taken
                        // from FieldValueService, which also returns the instance that feeds the
                        // conversion chain.
                        param.Field = field;
                        param.ChildValues = null;

                        //fieldType
                        ItemInstance inInst;
                        param.FieldType = FieldValueService.GetFieldSTType(child, field, out inInst);

                        //convertations
                        var convertations = new List<ConvertationUsage>();
                        string srcType = null;
                        // The last child is remembered so that the final conversion step can be
                        // flagged through the last argument.
                        var lastConv = child.OrderedChilds.LastOrDefault();
                        foreach (var conv in child.OrderedChilds)
                        {
                            if (conv == null)
                                continue;
                            // The steps are chained: each step receives as its source type the
                            // TargetSTType of the previous step's last usage. For example, with
                            // steps A and B, the first receives null and B receives A's final
                            // target type. A step that returns null leaves the chain type
                            // unchanged.
                            ConvertationUsage[] usages = TranslateConvertation(
                                conv,
                                inInst,
                                child,
                                parentMnemo,
                                param,
                                srcType,
                                conv == lastConv);
                            if (usages != null)
                            {
                                srcType = usages.Last().Type.TargetSTType;
                                convertations.AddRange(usages);
                            }
                        }
                        param.Convertations = convertations.ToArray();
                    }
                }
            }

            rtn.Parameters = rowParams.ToArray();

            return rtn;
        }

        /// <summary>
        ///   Возвращает тип элемента, заданный параметром subtype
        /// </summary>
        /// <param name="inst">Исходный элемент</param>
        /// <param name="returnDisplayName">Вернуть отображаемое имя, если отсутствует subtype</param>
        /// <returns>Тип элемента в ST</returns>
        private string GetSubTypeName(ItemInstance inst, bool returnDisplayName = true)
        {
            // The three geometry subtypes collapse to "Geometry". An array field then replaces the
            // result with its complex subtype's SubTypeName, overriding that mapping.
            string typeName = inst.SubTypeName;

            // handle geometries
            switch (typeName)
            {
                case "LineGeometry":
                case "CustomGeometry":
                case "PolygonGeometry":
                    typeName = "Geometry";
                    break;
            }

            // handle array of geometries
            if (inst.ItemType.Is(SchemeTypes.ArrayField))
            {
                ValueTypeService valueTypeSvc = inst.GetService<ValueTypeService>();
                if (valueTypeSvc?.ComplexSubType != null)
                    typeName = valueTypeSvc.ComplexSubType.SubTypeName;
            }

            // Only when no subtype name was found do the fallbacks apply, in this order: an
            // attribute gets its transliterated RefName, otherwise the transliterated display name
            // is used, or null when returnDisplayName is false.
            if (!string.IsNullOrEmpty(typeName))
                return typeName;

            if (inst.ItemType.Is(SchemeTypes.Attribute))
            {
                // attributes are not supported in actual code
                // the following workaround is required for attribute names containing non-ASCII symbols
                return AlvaVio.Library.LanguageService.Transliter.TransliteString(inst.RefName);
            }

            if (returnDisplayName)
            {
                // method call in ST-code is performed using type name instead of ref name
                // workaround: use transliterated display name instead
                return TransliteIdent(inst.DisplayName);
            }

            return null;
        }

        /// <summary>
        ///   Выполняет трансляцию экземпляра сетера в объект
        /// </summary>
        /// <param name="setterInst">Исходный элемент</param>
        /// <param name="parent">Родительский элемент модуля</param>
        /// <param name="parentMnemo">Родительская мнемосхема</param>
        /// <returns>Полученный объект</returns>
        private Action TranslateSetter(
            ItemInstance setterInst,
            BaseIDElement parent,
            ItemInstance parentMnemo = null)
        {
            if (setterInst == null)
                return null;

            // The action is parented to parent.ID, and its names and Tag follow the same pattern
            // as rows and methods. Source, Target and Operation are looked up as the children with
            // the matching subtype.
            SetParameterAction actionOrEvent = new SetParameterAction(parent.ID);
            actionOrEvent.Name = setterInst.Id.ToString();
            actionOrEvent.ShortName = setterInst.Id.ToString();
            actionOrEvent.ID = GetUID(setterInst);
            actionOrEvent.Tag = setterInst.Id;

            //Источник
            actionOrEvent.Source = TranslateIndividualParameter(
                null,
                GetInstBySubType(setterInst, "Source"),
                parentMnemo,
                actionOrEvent,
                null,
                null,
                null);

            //Приёмник
            actionOrEvent.Target = TranslateIndividualParameter(
                null,
                GetInstBySubType(setterInst, "Target"),
                parentMnemo,
                actionOrEvent,
                null,
                null,
                null);

            //Тип источника/приёмника
            SetTypeByConnection(actionOrEvent.Source);
            // Both Source and Target are dereferenced here, so the translated parameters must not
            // be null. Every Target connection is then marked as "Forward".
            SetTypeByConnection(actionOrEvent.Target);
            if (actionOrEvent.Target.Connections != null)
                foreach (Connection conn in actionOrEvent.Target.Connections)
                    conn.Direction = "Forward";

            //Операция
            actionOrEvent.Operation = TranslateIndividualParameter(
                null,
                GetInstBySubType(setterInst, "Operation"),
                parentMnemo,
                actionOrEvent,
                null,
                null,
                null);

            return actionOrEvent;
        }

        /// <summary>
        /// Для параметра задать тип по соединению
        /// </summary>
        /// <param name="par">Параметр</param>
        private void SetTypeByConnection(Parameter par)
        {
            // Only the first connection is considered. Without connections, or when the connected
            // item is not found in the project, the parameter's DataType stays unchanged.
            Connection conn = par.Connections?.FirstOrDefault();
            if (conn != null)
            {
                var inst = _projectInstance.ItemById(conn.ID.ItemID, RequestMode.NoRequest);
                if (inst != null)
                {
                    // First, not FirstOrDefault, is used, so a connected item that has no backward
                    // InLink throws at this point.
                    ItemInstance inpInst = inst.FollowLink(
                        SchemeLinks.InLink,
                        LinkDirection.Backward).First();
                    ValueTypeService valueTypeSvc = inpInst.GetService<ValueTypeService>();
                    // The data type is taken from the input's ValueTypeService, using its complex
                    // type, ST type string and the service itself. Without that service, the type
                    // is left as it was.
                    if (valueTypeSvc != null)
                        par.ID.DataType = GetDataType(
                            valueTypeSvc.ComplexType,
                            valueTypeSvc.ValueTypeStringST,
                            valueTypeSvc);
                }
            }
        }

        /// <summary>
        /// Трансляция метода
        /// </summary>
        /// <param name="ancestorControl">Дочерний контрол</param>
        /// <param name="methodInst">Исходный элемент</param>
        /// <param name="parentMnemo">Родительская мнемосхема</param>
        /// <param name="parent">Родительский элемент</param>
        /// <param name="elementTyp">Текущий или родительский тип</param>
        /// <param name="parentEl">Родительский элемент</param>
        /// <param name="resources">Список ресурсов</param>
        /// <returns>Полученный объект</returns>
        private Method TranslateMethod(
            ItemInstance ancestorControl,
            ItemInstance methodInst,
            ItemInstance parentMnemo,
            BaseIDElement parent,
            Element elementTyp,
            Element parentEl,
            List<Resource> resources = null)
        {
            if (methodInst == null)
                return null;

            // The method's Role is its subtype name, which falls back to the transliterated
            // display name when no subtype exists.
            Method method = new Method(parent.ID);
            method.Name = methodInst.Id.ToString();
            method.ShortName = methodInst.Id.ToString();
            method.ID = GetUID(methodInst);
            method.Tag = methodInst.Id;
            string subTypeName = GetSubTypeName(methodInst);
            method.Role = subTypeName;

            List<Parameter> parameters = new List<Parameter>();

            //parameters
            ItemInstance parametersInst =
                methodInst.FindChildByRefName("Parameters");
            // Parameters come only from the child with RefName "Parameters". Without it the method
            // gets an empty array, not null.
            if (parametersInst != null)
            {
                foreach (ItemInstance child in parametersInst.OrderedChilds)
                {
                    // Each parameter is translated with methodInst as owner and with the method's
                    // parent element, not the new Method, as its parent. Null results are skipped.
                    var par = TranslateParameter<Parameter>(
                        methodInst,
                        ancestorControl,
                        child,
                        parentMnemo,
                        parent,
                        elementTyp,
                        parentEl,
                        false,
                        resources);
                    if (par != null)
                        parameters.Add(par);
                }
            }

            method.Parameters = parameters.ToArray();

            return method;
        }

        #endregion
    }
}
