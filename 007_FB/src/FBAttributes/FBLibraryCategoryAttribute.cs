using System;

namespace FB.FBAttributes
{
    /// <summary>
    /// Атрибуты задания категории для библиотеки функциональных блоков.
    /// </summary>
    public class FBLibraryCategoryAttribute : Attribute
    {
        /// <summary>
        /// Category is the main key for placing a block in the library, so two attributes with the
        /// same GUID describe the same category.
        /// </summary>
        private readonly Guid _category;
        private readonly string _name;
        private readonly string _help;
        private readonly Guid _parentCategory;

        /// <summary>
        /// Атрибуты задания категории для библиотеки функциональных блоков.
        /// </summary>
        /// <param name="parentCategory">GUID категории, в которой будет отображен ФБ.</param>
        /// <param name="category">GUID категории библиотеки. Главный ключ для размещения ФБ в библиотеке</param>
        /// <param name="name">Имя категории библиотеки</param>
        /// <param name="help">Описание категории</param>
        public FBLibraryCategoryAttribute(string parentCategory, string category, string name, string help)
        {
            // Both GUID strings are parsed when the attribute is read by reflection; a malformed
            // string throws FormatException there, not at compile time.
            _parentCategory = new Guid(parentCategory);
            _category = new Guid(category);
            _name = name;
            _help = help;
        }

        /// <summary>
        /// Категория библиотеки. Главный ключ
        /// </summary>
        public Guid Category
        {
            get { return _category; }
        }

        /// <summary>
        /// Имя категории библиотеки
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Категория, в которой будет размещен ФБ
        /// </summary>
        public Guid ParentCategory
        {
            get { return _parentCategory; }
        }

        /// <summary>
        /// Описание категории
        /// </summary>
        public string Help
        {
            get { return _help; }
        }
    }
}
