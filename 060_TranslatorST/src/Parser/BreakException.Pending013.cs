// Временная замена Parser/BreakException.cs, пока проект 013 (AlvaVio.Framework.Core) не собирает ItemInstance:
// тот же класс, но Instance имеет тип object. Когда ItemInstance войдет в сборку 013, этот файл удаляется,
// а BreakException.cs возвращается в сборку (строка Compile Remove в TranslatorST.csproj).
namespace TranslatorST.Parser
{
    using System;

    using TranslatorST.Properties;

    /// <summary>
    /// Исключение прерывания действия
    /// </summary>
    public class BreakException : Exception
    {
        public BreakException(object item)
        {
            Instance = item;
        }

        public object Instance { get; }

        public override string Message
        {
            get
            {
                return Resources.BreakException_Message_Прервано_действие_синхронизации_заголовка_;
            }
        }
    }
}
