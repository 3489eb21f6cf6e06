/*
 * Holds lazily fetched link types and the editor's project type in static fields, using the same
 * scheme as the item type cache. Getters call Init, which attaches an Unload handler once. The
 * handler nulls every private static field typed as TypeBase or a subtype, so later reads fetch
 * again.
 */
namespace AlvaVio.Framework.ConfigEditor.Common
{
    using System.Reflection;

    using AlvaVio.Framework.Core.DataModel.Types;

    class ConfigTypes
    {
        #region static

        private static bool _inited;

        private static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += new System.EventHandler(Instance_Unload);
            }
        }

        private static void Instance_Unload(object sender, System.EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= new System.EventHandler(Instance_Unload);

            // Scans only this class's own fields; the item type cache is cleared by its own
            // separate handler.
            foreach (FieldInfo field in typeof(ConfigTypes).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                if (typeof(TypeBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
        }

        #endregion

        /* Link types in Config meta-model*/

        private static AlvaVio.Framework.Core.DataModel.Types.LinkType _reference;
        public static AlvaVio.Framework.Core.DataModel.Types.LinkType Reference
        {
            get
            {
                Init();
                // A null result is not cached, so a missing Config.Reference is looked up again on
                // each read.
                if (_reference == null)
                    _reference = TypesManager.Instance.GetLinkType("Config.Reference");
                return _reference;
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.LinkType _baseType;
        public static AlvaVio.Framework.Core.DataModel.Types.LinkType BaseType
        {
            get
            {
                Init();
                if (_baseType == null)
                    _baseType = TypesManager.Instance.GetLinkType("Config.BaseType");
                return _baseType;
            }
        }

        /* Project type in ConfigEditor*/

        private static AlvaVio.Framework.Core.DataModel.Types.ProjectType _generalProject;
        /// <summary>
        /// Fetched with GetProjectType rather than GetLinkType; unlike the two link getters, it
        /// does not call Init before filling the cache.
        /// </summary>
        public static AlvaVio.Framework.Core.DataModel.Types.ProjectType GeneralProject
        {
            get
            {
                if (_generalProject == null)
                    _generalProject = TypesManager.Instance.GetProjectType("ConfigEditor.ConfigProject");

                return _generalProject;
            }
        }
    }
}
