/*
 * Turns two comma-separated XML attributes into arrays of link types and item types, resolved by
 * name through TypesManager, and writes them onto a LinksRecoveryDialogServiceConfig when
 * RestoreObject runs, after the base class restore.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    /// <summary>
    /// Конфигурация восстановления персистентности сервиса управления восстановлением ссылок.
    /// </summary>
    [XmlRoot("LinksRecoveryDialogService")]
    public class PersistLinksRecoveryDialogServiceConfig : PersistServiceBaseConfig
    {
        /// <summary>
        /// Возвращает или задает типы восстанавливаемых ссылок.
        /// </summary>
        [XmlAttribute]
        public string LinkTypes { get; set; }

        /// <summary>
        /// Возвращает или задает типы параметров, из которых может быть получен элемент ввода.
        /// </summary>
        [XmlAttribute]
        public string UsageParamTypes { get; set; }

        #region Overrides

        /// <inheritdoc />
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);

            // The cast throws InvalidCastException if obj is not a
            // LinksRecoveryDialogServiceConfig.
            var config = (LinksRecoveryDialogServiceConfig) obj;
            SetLinkTypes(config);
            SetOnlyOneInputItemTypes(config);
        }

        #endregion

        #region Helpers

        private void SetLinkTypes(LinksRecoveryDialogServiceConfig config)
        {
            // A missing or empty attribute leaves the target's LinkTypes untouched rather than
            // clearing it.
            if (string.IsNullOrEmpty(LinkTypes))
            {
                return;
            }

            // For "A, ,B" the blank middle entry is dropped and the rest are trimmed, giving
            // lookups for "A" and "B".
            var linkTypes = LinkTypes.Split(',')
                .Where(x => !string.IsNullOrWhiteSpace(x)) // ignore empty strings
                .Select(x => x.Trim())
                .Select(x => TypesManager.Instance.GetLinkType(x))
                .ToArray();

            // If every entry was blank, such as ",,", the target gets null instead of an empty
            // array.
            config.LinkTypes = linkTypes.Length != 0 ? linkTypes : null;
        }

        private void SetOnlyOneInputItemTypes(LinksRecoveryDialogServiceConfig config)
        {
            // As with link types, an empty attribute leaves the target's UsageParamTypes
            // unchanged.
            if (string.IsNullOrEmpty(UsageParamTypes))
            {
                return;
            }

            var itemTypes = UsageParamTypes.Split(',')
                .Where(x => !string.IsNullOrWhiteSpace(x)) // ignore empty strings
                .Select(x => x.Trim())
                .Select(x => TypesManager.Instance.GetItemType(x))
                .ToArray();

            // Same rule as for link types: no non-blank entries yields null, not an empty array.
            config.UsageParamTypes = itemTypes.Length != 0 ? itemTypes : null;
        }

        #endregion
    }
}
