using System;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// Carries the category of the source property to a wrapping descriptor; the grid groups its
    /// rows by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class AlvavioPropertyGridCategoryAttribute : Attribute
    {
        public string Category { get; private set; }

        public AlvavioPropertyGridCategoryAttribute(string category)
        {
            Category = category;
        }
    }
}
