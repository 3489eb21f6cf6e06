using System.Collections.Generic;
using SelbeLia.Common;

namespace SelbeLia.Hlp.Events
{
    /// <summary>
    /// An event category of the project: its ID and name. The default one (ID 0, no name) stands
    /// for a category the project does not know.
    /// </summary>
    public class IAlarmCategoryHlp
    {
        public IAlarmCategoryHlp()
        {
            Name = string.Empty;
        }

        public IAlarmCategoryHlp(int id, string name)
        {
            ID = id;
            Name = name ?? string.Empty;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The project's event categories: the list of the system root's properties that holds them
    /// (one entry per category, its ID and name).
    /// </summary>
    public class IAlarmCategoriesHlp
    {
        private readonly List<IAlarmCategoryHlp> _categories;

        private IAlarmCategoriesHlp(List<IAlarmCategoryHlp> categories)
        {
            _categories = categories;
        }

        public List<IAlarmCategoryHlp> Categories
        {
            get { return _categories; }
        }

        public static IAlarmCategoriesHlp GetCategories(SystemRootHlp root)
        {
            var categories = new List<IAlarmCategoryHlp>();
            foreach (var entry in root.Properties.GetPropertyList(ListID.AlarmCategories, false))
                categories.Add(new IAlarmCategoryHlp(entry.lPropID, entry.bstrName));
            return new IAlarmCategoriesHlp(categories);
        }
    }
}
