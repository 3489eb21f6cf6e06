/*
 * Groups EObjectType values into variables, function blocks and objects, and maps each type to a
 * Russian display name. The three predicates are plain equality checks with no shared state.
 * Rights.IsRightUsedForItem combines them with ERightFlags masks to decide which rights apply to
 * an item.
 */
using SelbeLiaLib;

namespace SelbeLia.Common
{
	public class EObjectTypeHlp
	{
		/// <summary>
		/// True for exactly six types: input pins, output pins, parser, value, event and command.
		/// Events count as variables here, but Rights.IsRightUsedForItem drops them from the
		/// variable mask and checks them under rfMaskEvent instead.
		/// </summary>
		public static bool IsVariable(EObjectType ot)
		{
			return ot == EObjectType.otFBPin
				|| ot == EObjectType.otFBPout
				|| ot == EObjectType.otParser
				|| ot == EObjectType.otValue
				|| ot == EObjectType.otEvent
				|| ot == EObjectType.otCommand;
		}

		/// <summary>
		/// Only generic and visual function blocks qualify; otResourceFB does not.
		/// </summary>
		public static bool IsFB(EObjectType ot)
		{
			return ot == EObjectType.otGenericFB
				|| ot == EObjectType.otVisualFB;
		}

		public static bool IsObject(EObjectType ot)
		{
			return ot == EObjectType.otObject
				|| ot == EObjectType.otObjectRoot;
		}

		/// <summary>
		/// A type without a case falls to default and returns an empty string, so a newly added
		/// enum member shows as blank until a case is written for it.
		/// </summary>
		public static string GetDisplayName(EObjectType type)
		{
			switch (type)
			{
				case EObjectType.otCommand:
					return "Команда";
                case EObjectType.otComputer:
                    return "Компьютер";
                case EObjectType.otController:
					return "Контроллер";
                case EObjectType.otDBConnector:
                    return "БД коннектор";
                case EObjectType.otDBProc:
					return "Блок процедуры";
				case EObjectType.otEvent:
					return "Событие";
				case EObjectType.otExternalModule:
					return "Модуль ввода-вывода";
				case EObjectType.otFBPin:
					return "Вход";
				case EObjectType.otFBPout:
					return "Выход";
				case EObjectType.otObject:
					return "Объект";
				case EObjectType.otGenericFB:
					return "ФБ";
                case EObjectType.otGroup:
                    return "Группа";
                case EObjectType.otInternalModule:
					return "Встроенный модуль ввода-вывода";
				case EObjectType.otObjectRoot:
					return "Корневой объект";
				case EObjectType.otOPC:
					return "OPC сервер";
                case EObjectType.otOPCHDA:
                    return "OPC HDA сервер";
                case EObjectType.otOPCUA:
                    return "OPC UA сервер";
				case EObjectType.otParser:
					return "Расчет";
                case EObjectType.otPinGroup:
                    return "Группа входов";
                case EObjectType.otPort:
                    return "Порт";
                case EObjectType.otPoutGroup:
                    return "Группа выходов";
                case EObjectType.otRepeater:
                    return "Повторитель";
                case EObjectType.otResourceFB:
                    return "Ресурсы";
                case EObjectType.otSystemRoot:
					return "Система";
				case EObjectType.otValue:
					return "Значение";
				case EObjectType.otVisualFB:
					return "ВФБ";
                case EObjectType.otConnector1C:
					return "1С коннетор";
                case EObjectType.otRequest1C:
					return "1С запрос";
                default:
					return "";
			}
		}
	}
}
