/*
 * Keeps ItemRoots in step with Roots. Whenever Roots is replaced, its contents change, or Link
 * changes, a rebuild of ItemRoots from Roots is queued on the dispatcher at ApplicationIdle
 * priority. The shared property-changed callback moves the collection-changed subscription from
 * the old Roots collection to the new one.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls
{
    using AlvaVio.Library.Property;

    public class ContextTreeEditor : Control
    {
        #region DependencyProperties

      /// <summary>
      /// All three properties share OnPropertyChanged, which dispatches on the property name.
      /// </summary>
      public static DependencyProperty RootsProperty = DependencyProperty.Register("Roots", typeof(SelectionCollection), typeof(ContextTreeEditor), new PropertyMetadata(OnPropertyChanged));
      public static DependencyProperty ItemRootsProperty = DependencyProperty.Register("ItemRoots", typeof(ItemInstanceCollection), typeof(ContextTreeEditor), new PropertyMetadata(OnPropertyChanged));
      public static DependencyProperty LinkProperty = DependencyProperty.Register("Link", typeof(string), typeof(ContextTreeEditor), new PropertyMetadata(OnPropertyChanged));

      public SelectionCollection Roots
      {
         get
         {
            return (SelectionCollection)GetValue(RootsProperty);
         }
         set
         {
            SetValue(RootsProperty, value);
         }
      }

      public ItemInstanceCollection ItemRoots
        {
            get
            {
                return (ItemInstanceCollection)GetValue(ItemRootsProperty);
            }
            set
            {
                SetValue(ItemRootsProperty, value);
            }
        }

      public string Link
      {
         get
         {
            return (string)GetValue(LinkProperty);
         }
         set
         {
            SetValue(LinkProperty, value);
         }
      }

        #endregion

        #region Construction

        static ContextTreeEditor()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ContextTreeEditor), new FrameworkPropertyMetadata(typeof(ContextTreeEditor)));
        }

        #endregion

        #region Static methods

        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContextTreeEditor ctx = (ContextTreeEditor)d;
            // ItemRoots has no case here, so assigning it in InternalUpdateAll does not queue
            // another rebuild.
            switch (e.Property.Name)
            {
                case "Roots":
                  
                    // Unsubscribing the old collection keeps a replaced collection from still
                    // triggering rebuilds of this control.
                    if (e.OldValue != null) (e.OldValue as SelectionCollection).CollectionChanged -= ctx.Roots_CollectionChanged;
                    if (e.NewValue != null)
                    {
                        (e.NewValue as SelectionCollection).CollectionChanged += ctx.Roots_CollectionChanged;
                    }
                    ctx.UpdateAll();
                    break;
                case "Link":
                    // Link is not read in the rebuild; a change only re-creates ItemRoots from the
                    // current Roots.
                    ctx.UpdateAll();
                    break;
               
            }
        }

        #endregion

        #region Event Methods

        private void Roots_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAll();
        }
        #endregion

        private void UpdateAll()
        {
         // Each change queues its own call at ApplicationIdle. A burst of changes therefore yields
         // several rebuilds, each reading Roots at the time it runs.
         Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(InternalUpdateAll));
        }

        private void InternalUpdateAll()
        {
         // A new collection instance is assigned each time, so bindings to ItemRoots see a
         // property change rather than edits in place.
         ItemRoots = new ItemInstanceCollection(Roots);
        }
    }
}
