/*
 * Runtime visual creator settings, persisted through PersistVisualCreatorServiceConfig; the visual
 * class is kept as a name and turned into a Type on first read of VisualClass.
 */
using System;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual.VisualCreator.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Visual
{
    [SerializationType(SerializationType.Xml, typeof(PersistVisualCreatorServiceConfig))]
    public class VisualCreatorServiceConfig : ServiceBaseConfig
    {
        //Настройки
        public String Style;

        public String VisualClassName;

        private Type _visualClass;

        public Type VisualClass
        {
            get
            {
                // Lookup is retried on every read while the result stays null; once found, the
                // cached Type is kept even if VisualClassName later changes.
                if (_visualClass == null && !String.IsNullOrEmpty(VisualClassName))
                {
                    _visualClass = TypesManager.Instance.ResolveType(VisualClassName);
                }
                return _visualClass;
            }

        }
    }
}
