using SelbeLiaLib;

namespace SelbeLia.Common
{
	/// <summary>
	/// Classifies project item kinds into variables, function blocks and objects, and maps each
	/// kind to the Russian name shown in the UI.
	/// </summary>
	public class EObjectTypeHlp
	{
		/// <summary>
		/// Only the six listed kinds count as variables; Rights.IsRightUsedForItem relies on this
		/// set, so adding a kind here widens which items get alarm and event rights.
		/// </summary>
		public static bool IsVariable(EObjectType ot)
		{
			return ot == EObjectType.emtPIN
				|| ot == EObjectType.emtDIN
				|| ot == EObjectType.emtCalc
				|| ot == EObjectType.emtValue
				|| ot == EObjectType.emtEvent
				|| ot == EObjectType.emtCmnd;
		}

		/// <summary>
		/// Both ordinary and otVFB blocks are treated as function blocks.
		/// </summary>
		public static bool IsFB(EObjectType ot)
		{
			return ot == EObjectType.otFB
				|| ot == EObjectType.otVFB;
		}

		/// <summary>
		/// Root objects count as objects, so object rights apply to the tree root too.
		/// </summary>
		public static bool IsObject(EObjectType ot)
		{
			return ot == EObjectType.otObject
				|| ot == EObjectType.otRootObject;
		}

		public static string GetDisplayName(EObjectType type)
		{
			switch (type)
			{
				case EObjectType.emtCmnd:
					return "Команда";
                case EObjectType.emtComputer:
                    return "Компьютер";
                case EObjectType.emtController:
					return "Контроллер";
                case EObjectType.emtDBReader:
                    return "БД коннектор";
                case EObjectType.emtBlockCommand:
					return "Блок процедуры";
				case EObjectType.emtEvent:
					return "Событие";
				case EObjectType.emtIO:
					return "Модуль ввода-вывода";
				case EObjectType.emtPIN:
					return "Вход";
				case EObjectType.emtDIN:
					return "Выход";
				case EObjectType.otObject:
					return "Объект";
				case EObjectType.otFB:
					return "ФБ";
                case EObjectType.otFBC:
                    return "Группа";
                case EObjectType.emtLIO:
					return "Встроенный модуль ввода-вывода";
				case EObjectType.otRootObject:
					return "Корневой объект";
				case EObjectType.emtOPCServer:
					return "OPC сервер";
                case EObjectType.emtOPC2Server:
                    return "OPC HDA сервер";
                case EObjectType.emtOPCUA:
                    return "OPC UA сервер";
				case EObjectType.emtCalc:
					return "Расчет";
                case EObjectType.otFbInputs:
                    return "Группа входов";
                case EObjectType.otPort:
                    return "Порт";
                case EObjectType.otFbOutputs:
                    return "Группа выходов";
                case EObjectType.otRepeater:
                    return "Повторитель";
                case EObjectType.otResources:
                    return "Ресурсы";
                case EObjectType.otSystem:
					return "Система";
				case EObjectType.emtValue:
					return "Значение";
				case EObjectType.otVFB:
					return "ВФБ";
                case EObjectType.emtOneCConnector:
					return "1С коннетор";
                case EObjectType.emtOneCQuery:
					return "1С запрос";
                // Any kind not listed yields an empty string, not an exception, so callers must
                // cope with a blank name.
                default:
					return "";
			}
		}
	}
}
