/*
 * Gives the journal view lazy, cached access to item types and property types, looked up by string
 * key from TypesManager.Instance, along with plain string names for journal properties. Each
 * getter first calls its class's Init, which attaches one handler to TypesManager's Unload event.
 * The getter then fetches its type only while the cached field is null. When Unload fires, the
 * handler detaches itself, clears the flag and nulls the cached TypeBase-typed fields by
 * reflection, so the next getter call attaches the handler again and fetches again. JournalTypes
 * and JournalProperties each keep their own flag and handler.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.View.Common
{
    public class JournalTypes
    {
        /// <summary>
        /// True while Instance_Unload is attached; it keeps the same handler from being added
        /// twice.
        /// </summary>
        static bool _inited = false;
        /// <summary>
        /// Runs before any cached field is filled, so an Unload can always clear what was cached.
        /// The flag is set before subscribing, and a call made while the flag is set does nothing.
        /// </summary>
        static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }
        /// <summary>
        /// Runs when TypesManager unloads. Clearing the flag and removing the handler lets the next
        /// Init attach it once, rather than stacking a second copy that would repeat the reset.
        /// </summary>
        private static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;
            // Static|NonPublic returns every private static field, including _inited. The bool
            // flag fails the TypeBase test below and is reset above instead.
            var fields = typeof(JournalTypes).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            foreach (var f in fields)
            {
                // Only fields whose declared type is TypeBase or derives from it are cleared.
                // SetValue with a null target writes the static field.
                if (typeof(TypeBase).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }

        private static AlvaVio.Framework.Core.DataModel.Types.ItemType _column;
        public static AlvaVio.Framework.Core.DataModel.Types.ItemType Column
        {
            get 
            {
                Init();
                // A null result from GetItemType is not remembered, so the lookup runs again on
                // each access until it returns a type.
                if (_column == null)
                    _column = TypesManager.Instance.GetItemType("SelbeLia.View.Journal.Column");
                return _column;
            }
        }

        private static ItemType _filter;
        public static ItemType Filter
        {
            get
            {
                Init();
                if (_filter == null)
                    _filter = TypesManager.Instance.GetItemType("SelbeLia.View.Journal.FilterCondition");
                return _filter;
            }
        }

        private static ItemType _compareCondition;
        public static ItemType CompareCondition
        {
            get
            {
                Init();
                if (_compareCondition == null)
                    _compareCondition = TypesManager.Instance.GetItemType("SelbeLia.View.CompareCondition");
                return _compareCondition;
            }
        }

        private static ItemType _baseAlarmType;
        public static ItemType BaseAlarmType
        {
            get
            {
                Init();
                if (_baseAlarmType == null)
                    _baseAlarmType = TypesManager.Instance.GetItemType("SelbeLia.BaseAlarmType");
                return _baseAlarmType;
            }
        }
    }

    public class JournalProperties
    {
        /// <summary>
        /// These are public, so the NonPublic reflection in Instance_Unload never touches them, and
        /// they survive an Unload.
        /// </summary>
        public static string MessageField = "MessageField";
        public static string ConditionField = "MessageField";
        public static string CanDisable = "CanDisable";
        public static string Enabled = "Enabled";
        public static string CompareType = "CompareType";
        public static string ConditionValue = "Value";
        public static string ConditionType = "ConditionType";
        public static string UnionType = "CombineType";
        public static string MessageFieldType = "FieldType";

        /// <summary>
        /// Separate from the flag in JournalTypes, because each class tracks its own Unload
        /// subscription.
        /// </summary>
        static bool _inited = false;

        static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }
        /// <summary>
        /// Same reset as in JournalTypes, but typeof(JournalProperties) limits the reflection to
        /// this class's fields.
        /// </summary>
        private static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;
            var fields = typeof(JournalProperties).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            foreach (var f in fields)
            {
                if (typeof(TypeBase).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }

        private static PropertyType _field;
        public static PropertyType Field
        {
            get
            {
                Init();
                // The lookup runs on first access after startup or after an Unload. The key is
                // passed exactly as written.
                if (_field == null)
                    _field = TypesManager.Instance.GetPropertyType("SelbeLia.View.Message.Field");
                return _field;
            }
        }

        private static PropertyType _fieldType;
        public static PropertyType FieldType
        {
            get
            {
                Init();
                if (_fieldType == null)
                    _fieldType = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.FieldType");
                return _fieldType;
            }
        }

        private static PropertyType _valueFormat;
        public static PropertyType ValueFormat
        {
            get
            {
                Init();
                if (_valueFormat == null)
                    _valueFormat = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.ValueFormat");
                return _valueFormat;
            }
        }

        private static PropertyType _visibility;
        public static PropertyType Visibility
        {
            get
            {
                Init();
                if (_visibility == null)
                    _visibility = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.Visibility");
                return _visibility;
            }
        }

        private static PropertyType _width;
        public static PropertyType Width
        {
            get
            {
                Init();
                if (_width == null)
                    _width = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.Width");
                return _width;
            }
        }

        private static PropertyType _sort;
        public static PropertyType Sort
        {
            get
            {
                Init();
                if (_sort == null)
                    _sort = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.Sort");
                return _sort;
            }
        }

        private static PropertyType _sortPosition;
        public static PropertyType SortPosition
        {
            get
            {
                Init();
                if (_sortPosition == null)
                    _sortPosition = TypesManager.Instance.GetPropertyType("SelbeLia.View.Journal.Column.SortPosition");
                return _sortPosition;
            }
        }
    }


}
