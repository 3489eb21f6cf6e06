using System;
using Microsoft.Win32;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// Компонентная категория COM, в которой регистрируется класс (строка GUID без скобок,
    /// например MnemoCatIDs.Control).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CatIDAttribute : Attribute
    {
        public CatIDAttribute(string catId)
        {
            CatID = new Guid(catId);
        }

        public Guid CatID { get; private set; }
    }

    /// <summary>
    /// Регистрирует COM-класс в компонентных категориях его атрибутов CatID
    /// (ключи CLSID\{clsid}\Implemented Categories\{catid}).
    /// </summary>
    public class ComCategoryRegistrator
    {
        private const string ImplementedCategories = "Implemented Categories";

        private readonly Type _type;

        /// <summary>
        /// Регистратор категорий для класса type.
        /// </summary>
        public ComCategoryRegistrator(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Регистрирует класс в категории catId (строка GUID).
        /// </summary>
        public void RegisterCategory(string catId)
        {
            using (var classKey = OpenClassKey(_type, false))
            using (var categoriesKey = classKey.CreateSubKey(ImplementedCategories))
                categoriesKey.CreateSubKey(new Guid(catId).ToString("B")).Close();
        }

        public static void RegisterFunction(Type t)
        {
            Register(t, false);
        }

        public static void UnregisterFunction(Type t)
        {
            Unregister(t, false);
        }

        public static void RegisterFunctionPerUser(Type t)
        {
            Register(t, true);
        }

        public static void UnregisterFunctionPerUser(Type t)
        {
            Unregister(t, true);
        }

        private static RegistryKey OpenClassKey(Type t, bool perUser)
        {
            var root = perUser ? Registry.CurrentUser : Registry.ClassesRoot;
            var path = (perUser ? "Software\\Classes\\CLSID\\" : "CLSID\\") + t.GUID.ToString("B");
            return root.CreateSubKey(path);
        }

        private static void Register(Type t, bool perUser)
        {
            var attributes = (CatIDAttribute[]) Attribute.GetCustomAttributes(t, typeof(CatIDAttribute), true);
            if (attributes.Length == 0)
                return;
            using (var classKey = OpenClassKey(t, perUser))
            using (var categoriesKey = classKey.CreateSubKey(ImplementedCategories))
            {
                foreach (var attribute in attributes)
                    categoriesKey.CreateSubKey(attribute.CatID.ToString("B")).Close();
            }
        }

        private static void Unregister(Type t, bool perUser)
        {
            var attributes = (CatIDAttribute[]) Attribute.GetCustomAttributes(t, typeof(CatIDAttribute), true);
            if (attributes.Length == 0)
                return;
            using (var classKey = OpenClassKey(t, perUser))
            using (var categoriesKey = classKey.CreateSubKey(ImplementedCategories))
            {
                foreach (var attribute in attributes)
                    categoriesKey.DeleteSubKey(attribute.CatID.ToString("B"), false);
            }
        }
    }
}
