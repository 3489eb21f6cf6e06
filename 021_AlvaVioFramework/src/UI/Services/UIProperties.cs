using System;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Property types of the UI, resolved lazily; the cache resets when the types manager unloads.
    /// </summary>
    public class UIProperties
    {
        private static PropertyType _selectorMode;

        /// <summary>
        /// The diagram's selector mode (<see cref="Services.SelectorMode"/>); Readonly takes mouse input from its blocks.
        /// </summary>
        public static PropertyType SelectorMode
        {
            get
            {
                if (_selectorMode == null)
                {
                    _selectorMode = TypesManager.Instance.GetPropertyType("SelectorMode");
                    TypesManager.Instance.Unload += InstanceUnload;
                }
                return _selectorMode;
            }
        }

        private static void InstanceUnload(object sender, EventArgs e)
        {
            TypesManager.Instance.Unload -= InstanceUnload;
            _selectorMode = null;
        }
    }
}
