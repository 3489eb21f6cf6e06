/*
 * Marks a function-block class with a required program option and checks at run time, through a
 * native export, whether that option is present. HasProgramFeature passes the option's integer
 * code to the native function and, on any exception, traces it and reports the option as missing.
 * Check throws with the attribute's own message when the option is absent. The context overload
 * skips the check entirely when the host tree item has a Server parent, and otherwise throws a
 * message built from the option's display name and the item's DisplayName.
 */
using System;
using AlvaVio.Library;
namespace FB
{
    /// <summary>
    /// Проверка наличия опции для функционального блока
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FeatureRequireAttribute : Attribute
    {
        /// <summary>
        /// Заглушка для контроля функциональности продукта SelbeLia
        /// </summary>
        /// <param name="feature">Идентификатор заглушки</param>
        /// <returns>true если опция присутствует</returns>
        [System.Runtime.InteropServices.DllImport("vvtimer", EntryPoint = "HasFeature")]
        static extern bool HasFeature(Int32 feature);
        /// <summary>
        /// Контроль наличия поддержки функционального блока
        /// </summary>
        /// <param name="feature">Кодовое  имя функционала</param>
        public FeatureRequireAttribute(SelbeLiaLib.EProgramFeature feature)
            : this(feature, string.Empty)
        {
        }
        /// <summary>
        /// Контроль наличия поддержки функционального блока
        /// </summary>
        /// <param name="feature">Кодовое  имя функционала</param>
        /// <param name="message">Сообщение выводимое при отсутствии функционала</param>
        public FeatureRequireAttribute(SelbeLiaLib.EProgramFeature feature, string message)
        {
            // When the one-argument constructor is used, Message is string.Empty, so the
            // parameterless Check then throws an exception with empty text.
            this.Feature = feature;
            this.Message = message;
        }
#pragma warning restore 1591
        /// <summary>
        /// Кодовое  имя функционала
        /// </summary>
        public SelbeLiaLib.EProgramFeature Feature { get; }
        /// <summary>
        /// Сообщение выводимое при отсутствии функционала
        /// </summary>
        public string Message { get; }
        /// <summary>
        /// Проверка наличия функционала
        /// </summary>
        public bool HasProgramFeature()
        {
            try
            {
                // The enum is passed as its underlying integer code, so the native side decides
                // presence purely by that number.
                return HasFeature((int)this.Feature);
            }
            catch (Exception ex)
            {
                // Any failure of the native call, for example the library or entry point not being
                // found, is traced here and treated the same as an absent option rather than
                // propagated to the caller.
                AlvaVio.Library.TimedTrace.WriteException(false, ex);
                return false;
            }
            
        }
        /// <summary>
        /// Контроль наличия функционала.
        /// </summary>
        public void Check()
        {
            if (!this.HasProgramFeature())
                throw new Exception(this.Message);
        }

        ///<summary>
        /// Контроль наличия функционала с учетом контекста.
        ///</summary>
        /// <param name="hostItem">Ссылка на элемент дерева проекта, к которому относится данный ресурс</param>
        public void Check(SelbeLia.Hlp.ITreeItemHlp hostItem)
        {
            // hostItem must not be null, since it is dereferenced before anything else; a non-null
            // Server result means the option is never checked for this item.
            SelbeLia.Hlp.ITreeItemHlp server = hostItem.GetParent(SelbeLiaLib.EParentType.Server);
            if (server == null)
            {
                if (!this.HasProgramFeature())
                    throw new Exception("В вашем проекте используется опция " + this.ProgramFeatureToText() + ", которая отсутствует в приобретённой конфигурации. Для использования опции необходимо её приобретение.  : " + hostItem.DisplayName);
            }
        }

        /// <summary>
        /// Produces the option name shown in the context Check message; it is only called when the
        /// option is missing.
        /// </summary>
        private string ProgramFeatureToText()
        {
            switch(this.Feature)
            {
                case SelbeLiaLib.EProgramFeature.pfMtl2:
                    return "MSRT-Mtl2";
                case SelbeLiaLib.EProgramFeature.pfDp2:
                    return "MSRT-Psp";
                case SelbeLiaLib.EProgramFeature.pfASL:
                    return "MSRT-ASL";
                case SelbeLiaLib.EProgramFeature.pfOPCHDA:
                    return "MSRT-HDA-Client ";
                case SelbeLiaLib.EProgramFeature.pfUseEmailChannel:
                    return "MSRT-MC-Email";
                case SelbeLiaLib.EProgramFeature.pfUseSmsReceiverFb:
                    return "MSRT-MC-SMS";
                case SelbeLiaLib.EProgramFeature.pfUseMSSQL:
                    return "MSRT-TE";
                case SelbeLiaLib.EProgramFeature.pfArcClientSql:
                    return "MSRT-SQL-Arc-Client";
                case SelbeLiaLib.EProgramFeature.pfUseOracle:
                // These five database and archive options all map to one shared display name, so
                // the message cannot tell them apart.
                case SelbeLiaLib.EProgramFeature.pfArcOleDbCli:
                case SelbeLiaLib.EProgramFeature.pfArcITech:
                case SelbeLiaLib.EProgramFeature.pfUseMySQL:
                case SelbeLiaLib.EProgramFeature.pfArcPostgre:
                    return "MSRT-DB-Connect";
                case SelbeLiaLib.EProgramFeature.pfHvac:
                    return "MSRT-HVAC";
                case SelbeLiaLib.EProgramFeature.pfMlSvr:
                    return "MSRT-MasterLink";
                case SelbeLiaLib.EProgramFeature.pfMlUnl:
                    return "MSRT-MasterLinkU";
                case SelbeLiaLib.EProgramFeature.pfElectro:
                    return "MSRT-Electricity";
                case SelbeLiaLib.EProgramFeature.pfSecurity:
                    return "MSRT-Security";
                default:
                    int featureCode = (int)this.Feature;
                    // Unlisted codes from 0 to 67 inclusive give an empty name, so the message
                    // shows nothing after "опция"; an unlisted code such as 70, or any negative
                    // code, gives the unknown-option text instead.
                    if (featureCode >= 0 && featureCode <= 67)
                        return "";
                    return "Неизвестная опция";
            }
        }
    }
}
