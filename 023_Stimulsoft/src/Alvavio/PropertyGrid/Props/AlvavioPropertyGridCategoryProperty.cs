using System;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// A category of the grid; categories match by their key, and the open state stays with the
    /// category shown when a new selection is merged in.
    /// </summary>
    public class AlvavioPropertyGridCategoryProperty : AlvavioPropertyGridCompositeItem
    {
        private string category;
        private string localizedCategory;
        private bool isExpanded = true;

        public string Category
        {
            get { return category; }
        }

        public string LocalizedCategory
        {
            get { return localizedCategory; }
        }

        public bool IsGeneral
        {
            get { return category == "Общие" || category == "General"; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public override bool Equals(AlvavioPropertyGridItem item)
        {
            var other = item as AlvavioPropertyGridCategoryProperty;
            return other != null && other.Category == Category;
        }

        public override void MergeWith(AlvavioPropertyGridItem item)
        {
            var other = item as AlvavioPropertyGridCategoryProperty;
            if (other != null)
            {
                AlvavioPropertyGrid.MergeProperties(Items, other.Items);
                localizedCategory = other.localizedCategory;
                NotifyPropertyChanged("LocalizedCategory");
                NotifyPropertyChanged("Visible");
            }
        }

        public override int CompareTo(AlvavioPropertyGridItem other)
        {
            var cat = other as AlvavioPropertyGridCategoryProperty;
            if (cat == null) return 0;
            // The general category stays first, whatever the language.
            if (IsGeneral != cat.IsGeneral) return IsGeneral ? -1 : 1;
            return string.Compare(Category, cat.Category, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return LocalizedCategory;
        }

        public AlvavioPropertyGridCategoryProperty(string category, string localizedCategory)
        {
            this.category = category ?? string.Empty;
            this.localizedCategory = localizedCategory;
        }
    }
}
