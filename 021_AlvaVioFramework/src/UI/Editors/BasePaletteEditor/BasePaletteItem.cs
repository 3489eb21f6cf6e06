/*
 * Palette item control that gives each instance its own PaletteImageLoader, created with the item
 * as its owner and held in a dependency property, and caches the image on Loaded if none is loaded
 * yet.
 */
using AlvaVio.Framework.UI.Automation;
using SelbeLia.View.UI.Controls;
using System.ComponentModel;
using System.Windows;


namespace AlvaVio.Framework.UI.Editors.BasePaletteEditor
{
    public class BasePaletteItem : AutomatableControl, INotifyPropertyChanged
    {
        public PaletteImageLoader ContentManager
        {
            get { return (PaletteImageLoader)GetValue(ContentManagerProperty); }
            set { SetValue(ContentManagerProperty, value); }
        }

        public static readonly DependencyProperty ContentManagerProperty =
            DependencyProperty.Register(
        "ContentManager",
        typeof(PaletteImageLoader),
        typeof(BasePaletteItem));        

        public BasePaletteItem()
        {
            // Set per instance here, so items never share one loader.
            this.ContentManager = new PaletteImageLoader(this);
            this.Loaded += ViewPaletteItem_Loaded;
        }

        private void ViewPaletteItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again after re-entering the visual tree; this check skips caching an
            // image already present.
            if (this.ContentManager.Image == null)
            {
                this.ContentManager.CacheImage();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
