/*
 * Lazily fetches script property types from the shared TypesManager and caches them for static
 * getters. The first getter call subscribes to the manager's Unload event. When that event fires,
 * the cached values are cleared and the subscription is removed, so the next access fetches them
 * again.
 */
using System;
using System.Reflection;

using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Script.UI.Common
{
    public class ScriptProperties
    {
        #region static
        static bool _inited;

        static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }

        static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;
            // Reflection nulls every private static field whose type is assignable to TypeBase, so
            // a newly added cached field is reset with no further code, while the bool flag is
            // left alone.
            foreach (var field in typeof(ScriptProperties).GetFields(BindingFlags.Static|BindingFlags.NonPublic))
            {
                if (typeof(TypeBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
            }
        }
        #endregion

        static PropertyType _usings;
        public static PropertyType Usings
        {
            get
            {
                Init();
                if (_usings == null)
                {
                    _usings = TypesManager.Instance.GetPropertyType("SelbeLia.Usings");
                }
                return _usings;
            }
        }
        static PropertyType _references;
        public static PropertyType References
        {
            get
            {
                Init();
                if (_references == null)
                {
                    _references = TypesManager.Instance.GetPropertyType("SelbeLia.References");
                }
                return _references;
            }
        }
    }
}
