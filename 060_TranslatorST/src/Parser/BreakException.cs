/*
 * Exception that carries the ItemInstance it was raised for and always reports one fixed message
 * from the project's string resources, whatever state that instance is in.
 */
namespace TranslatorST.Parser
{
    using System;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using TranslatorST.Properties;

    /// <summary>
    /// Исключение прерывания действия
    /// </summary>
    public class BreakException : Exception
    {
        public BreakException(ItemInstance item)
        {
            Instance = item;
        }

        public ItemInstance Instance { get; }

        public override string Message
        {
            get
            {
                return Resources.BreakException_Message_Прервано_действие_синхронизации_заголовка_;
            }
        }
    }
}
