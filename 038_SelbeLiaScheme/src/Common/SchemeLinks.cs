/*
 * Looks up a fixed set of link types by name from TypesManager and caches each in a private static
 * field, exposing them through static properties. Every getter first calls Init, which attaches an
 * Unload handler once per load cycle. On unload the handler detaches itself, resets the flag and
 * uses reflection to null every private static field whose type is assignable to TypeBase. The
 * next access after an unload therefore subscribes again and repeats each lookup.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Reflection;

namespace SelbeLia.Scheme.Common
{
    public class SchemeLinks
    {
        /// <summary>
        /// Makes sure the Unload handler is attached only once; Instance_Unload sets it back to
        /// false so the next getter subscribes again.
        /// </summary>
        static Boolean _inited;
        static LinkType _inLink;
        static LinkType _outLink;
        static LinkType _linkHasType;
        static LinkType _readValue;
        static LinkType _writeValue;
        static LinkType _hasScale;

        static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += new EventHandler(Instance_Unload);
            }
        }

        static void Instance_Unload(Object sender, EventArgs e)
        {
            _inited = false;
            // Removing a newly built delegate works because delegates for the same static method
            // compare equal.
            TypesManager.Instance.Unload -= new EventHandler(Instance_Unload);
            foreach (FieldInfo fi in typeof(SchemeLinks).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                // This filter skips the Boolean flag; a cache field added later is cleared only if
                // its type is assignable to TypeBase.
                if (typeof(TypeBase).IsAssignableFrom(fi.FieldType))
                {
                    fi.SetValue(null, null);
                }
            }
        }

        public static LinkType InLink
        {
            get
            {
                Init();
                // If the lookup returns null, the field stays null and the next access repeats the
                // lookup.
                if (_inLink == null)
                {
                    _inLink = TypesManager.Instance.GetLinkType("Scheme.InLink");
                }
                return _inLink;
            }
        }

        public static LinkType OutLink
        {
            get
            {
                Init();
                if (_outLink == null)
                {
                    _outLink = TypesManager.Instance.GetLinkType("Scheme.OutLink");
                }
                return _outLink;
            }
        }

        public static LinkType LinkHasType
        {
            get
            {
                Init();
                if (_linkHasType == null)
                {
                    _linkHasType = TypesManager.Instance.GetLinkType("SelbeLia.HasType");
                }
                return _linkHasType;
            }
        }

        public static LinkType ReadValue
        {
            get
            {
                Init();
                if (_readValue == null)
                {
                    _readValue = TypesManager.Instance.GetLinkType("SelbeLia.ReadValue");
                }
                return _readValue;
            }
        }

        public static LinkType WriteValue
        {
            get
            {
                Init();
                if (_writeValue == null)
                {
                    _writeValue = TypesManager.Instance.GetLinkType("SelbeLia.WriteValue");
                }
                return _writeValue;
            }
        }

        public static LinkType HasScale
        {
            get
            {
                Init();
                if (_hasScale == null)
                {
                    _hasScale = TypesManager.Instance.GetLinkType("SelbeLia.HasScale");
                }
                return _hasScale;
            }
        }
    }

}
